/*
 * Points the canvas at the main camera, then sets its CanvasScaler to match height on screens at
 * least 16:9 wide and width on narrower ones.
 */
using UnityEngine;

public class CanvasScalarScript : MonoBehaviour
{

    [SerializeField] Canvas canvas;
    // Start is called before the first frame update
    void Start()
    {
        canvas.worldCamera = Camera.main;
        float windowAspect = 16f / 9f;
        float currentAspect = ((float)Screen.width) / ((float)Screen.height);
        Debug.LogError("Current Screen RATIO = " + currentAspect);
        // For example, 2560x1080 gives about 2.37 and matches height, while 1024x768 gives 1.33
        // and matches width.
        if (currentAspect >= windowAspect)
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 1;
        }
        else
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 0;
    }
}
