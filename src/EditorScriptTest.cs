/*
 * Colours the Label text of parentTransform's children white and black in a checkerboard, run once
 * when isExecute is ticked.
 */
using UnityEngine;
public class EditorScriptTest : MonoBehaviour
{
    public Transform parentTransform;
    public bool isExecute;

    void OnDrawGizmosSelected()
    {
        if (!isExecute) return;
        // Gizmo drawing repeats on every Scene repaint, so clearing the flag makes one tick
        // recolour only once.
        isExecute = false;

        DoWhateverYouWantToDoHere();
    }

    private void DoWhateverYouWantToDoHere()
    {
        bool addWhite = false;
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            addWhite = !addWhite;
            if (addWhite)
            {
                parentTransform.GetChild(i).Find("Label").GetComponent<TMPro.TMP_Text>().color = Color.white;
            }
            else
            {
                parentTransform.GetChild(i).Find("Label").GetComponent<TMPro.TMP_Text>().color = Color.black;
            }

            // Extra flip per ten children: child 9 is black, child 10 also black, so rows
            // alternate.
            if ((i + 1) % 10 == 0)
            {
                addWhite = !addWhite;
            }
        }
    }
}
