// Stand-in for TextMeshPro's UI text (TMPro), not TextMeshPro: it keeps its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
