using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    //Note: For InputFields with contentType = standard (Default) and 
    //      touchScreenKeyboardShouldBeUsed = false (Default)
    [RequireComponent(typeof(TMPro.TMP_InputField))]
    public class InputFieldTextUpdater : MonoBehaviour
    {
        void Start()
        {
            //This script is specifically written for TouchScreens keyboard which do not provide any interface to get direct reference of widget
            if (TouchScreenKeyboard.isSupported)
            {
                string enteredText = "";
                TMPro.TMP_InputField inputField = GetComponent<TMPro.TMP_InputField>();

                // Only changes made while the touch keyboard is visible are recorded.
                inputField.onValueChanged.AddListener(delegate (string m_InputFieldText)
                {
                    if (TouchScreenKeyboard.visible)
                    {
                        enteredText = m_InputFieldText;
                    }
                });

                inputField.onEndEdit.AddListener(delegate (string m_InputFieldText)
                {
                    // On end edit the field is reset to the last text seen while the keyboard was
                    // up.
                    inputField.text = enteredText;
                });
            }            
        }        
    }
}
