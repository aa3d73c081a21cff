// Stand-in for Unity's TextMeshPro package (TMPro): a text component holding its text and colour.
// No fonts, no rich-text parsing, no layout or rendering.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
