using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json; // Certifique-se de ter o pacote Newtonsoft.Json no seu projeto

public class DialogueLocalizationManager : MonoBehaviour
{
    public static DialogueLocalizationManager Instance;

    private Dictionary<string, Dictionary<string, string>> localizedDialogues;
    private string currentLanguage;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            LoadLocalization();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Carrega o arquivo JSON de diálogos para a linguagem atual
    /// </summary>
    public void LoadLocalization()
    {
        // A language changed later has no effect until LoadLocalization runs again.
        currentLanguage = PlayerPrefs.GetString("language", "pt-BR");

        TextAsset jsonFile = Resources.Load<TextAsset>("Languages/dialogues");

        if (jsonFile == null)
        {
            Debug.LogError("Arquivo JSON de diálogos não encontrado!");
            return;
        }

        // Shape is key → language code → text; the whole file is loaded once, and the language is
        // read from PlayerPrefs only at load time.
        localizedDialogues = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(jsonFile.text);
    }

    /// <summary>
    /// Retorna o texto localizado com base na chave do JSON
    /// </summary>
    public string GetLocalizedText(string key)
    {
        if (localizedDialogues != null && key != null && localizedDialogues.ContainsKey(key) && localizedDialogues[key] != null && localizedDialogues[key].ContainsKey(currentLanguage))
        {
            return localizedDialogues[key][currentLanguage];
        }
        else
        {
            // Any missing key, language or file gives back the key itself, so it shows on screen
            // instead of blank text.
            return key; // Retorna a própria chave caso não encontre
        }
    }
}
