using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ludo
{
    // Holds what the menu chose for the next match and the player's sound settings; it lives across scene loads, so
    // the match scene and the menu read the same values. The first one awake stays, later copies remove themselves.
    public class GlobalGameManager : MonoBehaviour
    {
        public static GlobalGameManager instance;

        [SerializeField] private MatchDetails matchDetails = new MatchDetails();
        [SerializeField] private SettingsData settingsData = new SettingsData();
        [SerializeField] private bool isFirstTimeLoad = true;

        public bool IsLoadingPreviousGame { get; set; }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public MatchDetails GetMatchDetails()
        {
            return matchDetails;
        }

        public void SetMatchDetails(MatchDetails m_matchDetails)
        {
            matchDetails = m_matchDetails;
        }

        public SettingsData GetSettingsData()
        {
            return settingsData;
        }

        public void ToggleFirstTimeLoadBool(bool isFirstTime)
        {
            isFirstTimeLoad = isFirstTime;
        }

        // The menu is the hub's scene ("Main"); the match is this game's scene.
        public void LoadScene(GameScenes sceneName)
        {
            SceneManager.LoadScene(sceneName == GameScenes.MainMenu ? "Main" : "Ludo");
        }

        // An admin change on the server (wallet, blocks) reaches this player through fresh details.
        public void OnAdminValueChanged(string serverResponse)
        {
            PlayerDataManager.FetchLudoUserDetails();
        }
    }

    [System.Serializable]
    public class SettingsData
    {
        public bool isMusicOn = true;
        public bool isSfxOn = true;
    }
}
