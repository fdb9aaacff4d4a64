// Stand-in for TextMeshPro (TMPro): texts hold their string and a dropdown its value; nothing is
// drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";

        /// <summary>
        /// Rebuilds the text's mesh in TextMeshPro; there is no mesh here.
        /// </summary>
        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        /// <summary>
        /// The picked item's index; -1 while a placeholder shows.
        /// </summary>
        public int value;
    }
}
