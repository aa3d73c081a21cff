using UnityEngine;
using TMPro;
using System.Collections;

/// <summary>
/// Types each string in lines into a TextMeshPro label, one character every textSpeed seconds. A
/// left click finishes the current line at once or, if it is already complete, starts the next one.
/// After the last line the object deactivates itself.
/// </summary>
public class FraseIntro : MonoBehaviour
{
    public TextMeshProUGUI textComponent;
    public string[] lines;
    public float textSpeed;

    private int index;

    void Start()
    {
        textComponent.text = string.Empty;
        StartDialogue();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A line counts as complete when the shown text equals the full line; clicking
            // mid-typing stops the coroutine before filling in the text.
            if (textComponent.text == lines[index])
            {
                NextLine();
            }
            else
            {
                StopAllCoroutines();
                textComponent.text = lines[index];
            }
        }
    }

    void StartDialogue()
    {
        index = 0;
        StartCoroutine(TypeLine());
    }

    IEnumerator TypeLine()
    {
        foreach (char c in lines[index].ToCharArray())
        {
            textComponent.text += c;
            yield return new WaitForSeconds(textSpeed);
        }
    }

    void NextLine()
    {
        if (index < lines.Length - 1)
        {
            index++;
            textComponent.text = string.Empty;
            StartCoroutine(TypeLine());
        }
        else
        {
            // Deactivating the object also stops Update, so later clicks are ignored.
            gameObject.SetActive(false);
        }
    }
}
