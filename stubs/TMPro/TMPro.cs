// Stand-in for TextMesh Pro (TMPro): its text label and input field.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
