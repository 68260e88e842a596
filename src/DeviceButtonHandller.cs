/*
 * Routes the device back key (Escape) to whichever screen is open, in the main menu or in the
 * in-game scene. A press is ignored while that scene's controller reports its buttons locked. Any
 * press that gets through sets the lock, so further presses do nothing until the lock is released.
 */
using TeenPatti;
using UnityEngine;

public class DeviceButtonHandller : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickOnBackButton();
        }
    }

    //Button back button execution on
    public void OnClickOnBackButton()
    {
        if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
        {
            if (MainMenuController.instance.IsButtonLock())
            {
                Debug.Log("button is lock");
                return;
            }
            else if (MainMenuController.instance.GetDestroyableActiveScreen() == ScreenType.NULL)
            {
                // When no destroyable screen is open, back sends PRIVATE_TABLE_TEENPATTI.
                MainMenuController.instance.HandleUiEvents(MainMenuButtonEvent.PRIVATE_TABLE_TEENPATTI);
               
            }
            MainMenuController.instance.ToggleButtonLock(true);
        }
        else
        {
            
            if (InGameManagerUITeenPatti.instance.IsButtonLock())
            {
                Debug.Log("button is lock");
                return;
            }
            else
            {
                // Only a message popup or the settings screen reacts here; any other active screen
                // still gets the lock set below.
                switch (InGameManagerUITeenPatti.instance.GetDestroyableActiveScreen())
                {
                    case InGameScreensTeenPatti.MessageScreen:
                        // The popup may already be gone, so its instance is checked first.
                        if (MessageScript.instance != null)
                            MessageScript.instance.OnClickOnClosePopUp();
                        break;

                    case InGameScreensTeenPatti.Settings:
                        {
                            InGameManagerUITeenPatti.instance.HandleUiEvents(InGameUiEventsTeenPatti.Settings);
                            break;
                        }
                }
            }
            InGameManagerUITeenPatti.instance.ToggleButtonLock(true);
        }
    }
}
