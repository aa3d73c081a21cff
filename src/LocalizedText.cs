using UnityEngine;
using TMPro;

public class LocalizedText : MonoBehaviour
{
    public string key;
    private TextMeshProUGUI textComponent;

    void Awake()
    {
        textComponent = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Refreshes every frame, so language changes show up without any event.
    /// </summary>
    void Update()
    {
        // Atualizar o texto constantemente (caso queira mudar o idioma no meio do jogo)
        UpdateText();
    }

    public void UpdateText()
    {
        if (textComponent != null && DialogueLocalizationManager.Instance != null)
        {
            textComponent.text = DialogueLocalizationManager.Instance.GetLocalizedText(key);
        }
    }
}
