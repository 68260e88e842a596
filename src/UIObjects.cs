/*
 * Groups an input field, a dropdown and a button so that one serialized field can hold all three.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIObjects
{
    public InputField inputField;
    public Dropdown dropDown;
    public Button button;
}
