namespace Ludo
{
    // The menu scene's screen loader, as the in-game one: screens from the prefab container's menu list.
    public class MainMenuController : ScreenLoader
    {
        public static MainMenuController instance;

        private void Awake()
        {
            instance = this;
            Init(PrefabContainer.Prefabs.mainMenu.GetPrefabsAsScreen());
        }

        public void ShowScreen(MainMenuScreens screenName, ScreenParameters parameters = null)
        {
            SpawnScreen((int)screenName, parameters);
        }

        public void DestroyScreen(MainMenuScreens screenName)
        {
            DestroyScreen((int)screenName);
        }
    }
}
