using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
    /// <summary>
    /// Saves the code and reloads the dialogue tables right away so text switches without a
    /// restart.
    /// </summary>
    public void SetLanguage(string languageCode)
    {
        PlayerPrefs.SetString("language", languageCode);
        PlayerPrefs.Save();

        // Garantir que o LocalizationManager recarregue as mudanças
        DialogueLocalizationManager.Instance.LoadLocalization();

        // Atualizar textos da UI
        foreach (LocalizedText text in FindObjectsOfType<LocalizedText>())
        {
            text.UpdateText();
        }
    }
}
