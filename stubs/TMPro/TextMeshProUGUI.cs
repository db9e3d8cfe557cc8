// Stand-in for TextMesh Pro's UI text: its string, alpha and style; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
        public float alpha { get; set; } = 1;
        public FontStyles fontStyle { get; set; }
    }
}
