/*
 * Shows the rules container when enabled and, among its screens, shows only those whose gameTypes
 * matches the current room's subType from GameManager, hiding the rest. CloseScreen hides just the
 * container.
 */
using UnityEngine;
namespace CasinoGames
{
    public class RulesScript : MonoBehaviour
    {
        #region SerializableVariables

        [SerializeField] private ChildData _childData;
        #endregion

        #region Serialize_Class
        [System.Serializable]
        public class ChildData
        {
            public GameObject screenObject;
            public ScreenData[] screens;

            public void ShowScreen(GameTypes gameTypes)
            {
                CommonUtility.Toggle(screenObject, true);
                // With a null or empty screens array, only the container is shown.
                if (screens != null && screens.Length > 0)
                {
                    for (int i = 0; i < screens.Length; i++)
                    {
                        if (screens[i] != null)
                        {
                            // Every entry is toggled on each showing, so switching rooms hides the
                            // previous game's rules.
                            screens[i].ToggleScreen(gameTypes);
                        }
                    }
                }
            }

            public void HideScreen()
            {
                CommonUtility.Toggle(screenObject, false);

            }

            [System.Serializable]
            public class ScreenData
            {
                public GameObject screen;
                public GameTypes gameTypes;
                public void ToggleScreen(GameTypes game)
                {
                    // Several entries sharing one game type are all shown together.
                    if (screen != null)
                        CommonUtility.Toggle(screen, gameTypes == game);
                }
            }
        }
        #endregion
        #region UnityMethods

        private void OnEnable()
        {

            _childData.ShowScreen(GameManager.instance.GetCurrentRoomData().subType);

        }
        #endregion
        #region PublicMethods

        public void CloseScreen()
        {
            _childData.HideScreen();
        }
        #endregion
    }
}
