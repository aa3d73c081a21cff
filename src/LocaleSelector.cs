/*
 * Applies the saved locale index at start. On request it switches the Localization package's
 * selected locale and saves the index once the switch is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class LocaleSelector : MonoBehaviour
{
    private bool active = false;

    private void Start()
    {
        // Carregar a preferência do player
        int id = PlayerPrefs.GetInt("LocaleKey", 0);
        ChangeLocale(id);
    }

    public void ChangeLocale(int localeID)
    {
        // Requests made while a switch is still waiting for initialization are dropped, not
        // queued.
        if (active)
        {
            return;
        }

        StartCoroutine(SetLocale(localeID));
    }

    IEnumerator SetLocale(int _localeID)
    {
        active = true;
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[_localeID];

        // Salvar a prefêrencia do player
        PlayerPrefs.SetInt("LocaleKey", _localeID);

        active = false;
    }
}
