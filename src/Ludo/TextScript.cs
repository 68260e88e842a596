/*
 * Wraps a Unity UI Text, letting callers set its string or get the component itself.
 */
using Ludo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class TextScript : MonoBehaviour
    {
        [SerializeField] private Text text = null;
        string initialText;
        [SerializeField] private TextPosProperties _textProperties;

        private void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset, which fills
            // the field from this GameObject's Text.
            text = GetComponent<Text>();
        }

        void OnEnable()
        {

        }

        public void SetText(string str)
        {
            // Needs text to be assigned, by Reset or in the Inspector.
            text.text = str;
        }

        public void SetText(string m_Text, Font m_Font, bool isConverted)
        {
            text.text = m_Text;
        }

        public void OnLanguageChanged()
        {

        }

        public void UpdateTextPos()
        {
        }

        public Text GetText()
        {
            return text;
        }
    }
}
