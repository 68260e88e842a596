/*
 * Extension methods let a screen enum value open or close its own screen, as in
 * someMainMenuScreen.ShowScreen(). Main-menu values go to MainMenuController.instance and in-game
 * values to InGameUiManager.instance. When the matching instance is null, the call does nothing.
 */
namespace Ludo
{
    public static class ScreenUtility
    {
        public static void ShowScreen(this MainMenuScreens m_ScreenName, ScreenParameters m_parameters = null)
        {
            if (MainMenuController.instance != null)
            {
                MainMenuController.instance.ShowScreen(m_ScreenName, m_parameters);
            }
        }

        public static void ShowScreen(this InGameScreens m_ScreenName, ScreenParameters m_parameters = null)
        {
            if (InGameUiManager.instance != null)
            {
                InGameUiManager.instance.ShowScreen(m_ScreenName, m_parameters);
            }
        }

        public static void DestroyScreen(this MainMenuScreens m_ScreenName)
        {
            if (MainMenuController.instance != null)
            {
                MainMenuController.instance.DestroyScreen(m_ScreenName);
            }
        }

        public static void DestroyScreen(this InGameScreens m_ScreenName)
        {
            if (InGameUiManager.instance != null)
            {
                InGameUiManager.instance.DestroyScreen(m_ScreenName);
            }
        }
    }
}
