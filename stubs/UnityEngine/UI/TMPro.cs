// Stand-in for TextMesh Pro (TMPro): text components, input field and dropdown holding their state in serialized
// fields like the UnityEngine.UI ones; a font asset is a blank placeholder carrying its material. Nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;
    }

    // Abstract in TextMesh Pro; concrete here so a host can add it where a scene holds a TextMeshProUGUI.
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_FontAsset m_fontAsset;

        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
    }

    // TextMesh Pro's input field and dropdown behave here as the UI ones do.
    public class TMP_InputField : UnityEngine.UI.InputField { }

    public class TMP_Dropdown : UnityEngine.UI.Dropdown { }
}
