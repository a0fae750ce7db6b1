// Stand-in for TMPro's UI text component: a Graphic holding a string.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>UI text; only the string and the inherited colour are kept.</summary>
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
