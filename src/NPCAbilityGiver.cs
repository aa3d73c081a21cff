/*
 * Unlocks each listed ability through AbilityUnlockManager only once per instance; later calls
 * return early, so abilities are never granted twice.
 */
using UnityEngine;

public class NPCAbilityGiver : MonoBehaviour
{
    [Header("Habilidades desta fase")]
    public string[] abilitiesToUnlock;
    private bool abilitiesGiven = false;

    public void GiveAbilities()
    {
        if (abilitiesGiven)
            return;

        foreach (var ability in abilitiesToUnlock)
        {
            AbilityUnlockManager.Instance.UnlockAbility(ability);
        }

        abilitiesGiven = true;
        Debug.Log("NPC concedeu habilidades desta fase!");
    }
}
