/*
 * Pressing A gives every TMP_Text in the scene its font asset's default material and logs how many
 * texts were found.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public int index;

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
            CalculateIndex();
    }

    private void CalculateIndex()
    {
        // Only active objects are returned, so disabled texts keep their current material.
        var fonts = FindObjectsOfType<TMP_Text>();
        Debug.Log("total fonts = " + fonts.Length);
        for (var i = 0; i < fonts.Length; i++)
        {
            var font = fonts[i].font;
            fonts[i].material = font.material;
        }
    }
}
