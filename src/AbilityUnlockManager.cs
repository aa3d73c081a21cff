/*
 * Keeps one list of unlocked ability IDs that survives scene loads. It stores the list in
 * PlayerPrefs as a comma-joined string and adds each newly unlocked ID to the ability wheel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityUnlockManager : MonoBehaviour
{
    public static AbilityUnlockManager Instance;

    public List<string> unlockedAbilities = new List<string>();

    void Awake()
    {
        // A second instance destroys its own GameObject, so the first one stays as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void UnlockAbility(string abilityID)
    {
        // Duplicates are ignored, so the wheel update and the save happen once per ID.
        if (!unlockedAbilities.Contains(abilityID))
        {
            unlockedAbilities.Add(abilityID);
            Debug.Log("Habilidade desbloqueada: " + abilityID);
            FindObjectOfType<AbilityWheel>()?.AddAbilityByID(abilityID);

            SaveAbilities();
        }
    }

    public void SaveAbilities()
    {
        PlayerPrefs.SetString("UnlockedAbilities", string.Join(",", unlockedAbilities));
        PlayerPrefs.Save();
    }

    public void LoadAbilities()
    {
        if (PlayerPrefs.HasKey("UnlockedAbilities"))
        {
            string saved = PlayerPrefs.GetString("UnlockedAbilities");
            // Replaces the whole list; IDs must not contain commas, or they will be split apart on
            // load.
            unlockedAbilities = new List<string>(saved.Split(','));
        }
    }

    public void ResetAbilities()
    {
        unlockedAbilities.Clear();
        PlayerPrefs.DeleteKey("UnlockedAbilities");
    }
}
