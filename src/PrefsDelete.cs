/*
 * Clears all saved PlayerPrefs on start, then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrefsDelete : MonoBehaviour
{
    private void Start()
    {
	    PlayerPrefs.DeleteAll();
	    SceneManager.LoadScene("Main");        
    }
}
