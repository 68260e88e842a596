/*
 * Holds room descriptions and drives the lobby's mode and type selection. RoomData is filled from
 * JSON. Its gameType and gameVisible setters turn free text into enums, and its helpers work out
 * the display name, entry amount, player count and prize. LobbyUiManager shows a loading screen on
 * start, asks GameManager for the room list and keeps offering a retry popup until a non-empty
 * list arrives. It then stores the rooms and opens Point selection. Button events named by strings
 * set the mode or pick a game type. Picking a type rebuilds the room selection screen from the
 * chosen mode and the stored rooms.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Xml.XPath;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    [System.Serializable]
    public class RoomData
    {
        public string tournamentAssignedTableId;
        public string roomId;
        public string roomTitle;
        public int orderNo;
        public int numberOfDeck;
        /// <summary>
        /// Integer flag. IsFirstDepositRoom treats only exactly 1 as true.
        /// </summary>
        public int isFirstDepositeRoom;
        /// <summary>
        /// Written only through the gameType property, which re-derives type on every assignment.
        /// </summary>
        private string _gameType;
        public bool isTournament;
        public double tournamentWinningAmount;
        public int numberOfWinnersPerTableInTournament;
        /// <summary>
        /// Its number is shown after "Deal " or "Pool " by GetRoomName.
        /// </summary>
        public float gameOrPoint;
        /// <summary>
        /// A percentage: GetWinningAmount divides it by 100.
        /// </summary>
        public float adminCommission;
        public int waitingTime;
        public int cardDropTime;
        public int firstDropPoint;
        public int middleDropPoint;
        public RoomVisibleFor _gameVisible;
        public double bonus;
        public int players;
        public float entryFee;

        public GameMode gameMode;
        public bool isRoomCreator;
        /// <summary>
        /// Derived by LoadValues from the gameType text.
        /// </summary>
        public GameType type;
        public bool IsFirstDepositRoom () {
            return isFirstDepositeRoom==1;
        }

        public string gameType {
            get => _gameType;
            // Re-running LoadValues keeps type in step with the new text.
            set {
                _gameType = value;
                LoadValues();
            }
        }

        /// <summary>
        /// Case-insensitive substring match, with "pri" checked first. "PRIVATE" gives Private,
        /// "online" gives Online, and anything else, including empty text, gives Both.
        /// </summary>
        public string gameVisible { get => _gameVisible.ToString(); set {
                string tempString = value.ToLower ();
                if (tempString.Contains ("pri")) {
                    _gameVisible = RoomVisibleFor.Private;
                } else if (tempString.Contains ("onl")) {
                    _gameVisible = RoomVisibleFor.Online;
                } else {
                    _gameVisible = RoomVisibleFor.Both;
                }
            } }

        /// <summary>
        /// Point rooms get no number. A Pool room with gameOrPoint 101 gives "Pool 101". Any other
        /// type gives an empty string.
        /// </summary>
        public string GetRoomName () {
            switch (type) {
                case GameType.Point:
                    return "Point";
                case GameType.Deal:
                    return "Deal " + gameOrPoint;
                case GameType.Pool:
                    return "Pool " + gameOrPoint;
            }
            return "";
        }

        /// <summary>
        /// "deal" is checked before "pool", and text matching neither, such as "points", falls back
        /// to Point. A null gameType leaves type unchanged.
        /// </summary>
        public void LoadValues () {
            if(_gameType == null)
                return;
            if (_gameType.ToLower().Contains("deal")) {
                type = GameType.Deal;
            } else if (_gameType.ToLower().Contains("pool")) {
                type = GameType.Pool;
            } else {
                type = GameType.Point;
            }
        }

        public float GetPointOrEntry()
        {
            return entryFee;
        }

        /// <summary>
        /// For Point rooms the stored fee is multiplied by 80, so 0.5 gives 40. Other types return
        /// it unchanged.
        /// </summary>
        public float GetEntryAmount() {
            if (type == GameType.Point) {
                return entryFee * 80;
            }
            return entryFee;
        }

        /// <summary>
        /// Pool is fee times player count, minus the commission percentage: fee 100, 4 players and
        /// commission 10 give 400 − 40 = 360, then rounded by GetRound. Point rooms show "--".
        /// </summary>
        public string GetWinningAmount(List<GameData.PlayerDetails> playerDetails=null)
        {
            if (type == GameType.Point) {
                return "--";
            }
            else
            {
                float winningAmount = ( entryFee * GetPlayersCount(playerDetails) );
                return UtilityScript.GetRound(winningAmount - ( winningAmount * ( adminCommission / 100 ) ));
            }
        }

        /// <summary>
        /// Uses the configured players count unless a non-empty list is given. In that case it
        /// counts each listed player plus their rejoins: 3 players, one of whom rejoined twice,
        /// give 5.
        /// </summary>
        public int GetPlayersCount(List<GameData.PlayerDetails> playerDetails=null)
        {
            int total = players;
            if (playerDetails != null && playerDetails.Count > 0) 
            {
                total = playerDetails.Count;
                for (int i = 0; i < playerDetails.Count; i++) 
                {
                    total += playerDetails[i].rejoinCount;
                }
            }
            return total;
        }

        public string GetTableName()
        {
            return roomTitle;
        }

        /// <summary>
        /// Copies by turning the room into a JSON string and parsing it back, not by assigning
        /// fields.
        /// </summary>
        public RoomData Clone() {
            return JsonUtility.ParseIntoObject<RoomData>(JsonUtility.ParseIntoString(this));
        }
    }

	public class LobbyUiManager : MonoBehaviour, BackClickHandller
	{
        public static LobbyUiManager instance;
		[SerializeField] private GameObject _loadingScreen;
        /// <summary>
        /// Stays at its default until the cash or practice button sets it, and is passed into every
        /// room selection.
        /// </summary>
        private GameMode _selectedMode;
        public GameObject point;
        public GameObject pool;
        public GameObject deal;
        public GameObject _roomgameObject;

        public enum LobbyScreenTypes
        {
            GameModeSelection,
            GameTypeSelection,
            PrivateTable,
        }
        
        /// <summary>
        /// The loading screen stays up until OnRoomFetchResponseFound gets a non-empty list.
        /// </summary>
        private void Start()
        {
	        _loadingScreen.SetActive(true);
	        GameManager.instance.DownloadRoomsDetails(false,OnRoomFetchResponseFound);
        }

        /// <summary>
        /// Even with a delay of 0, the Point selection runs after a yield, not inside the fetch
        /// callback.
        /// </summary>
        public System.Collections.IEnumerator DelayPointRummy(float time)
        {
            yield return new WaitForSeconds(time);
            OnClickOnType(GameType.Point);
            ToggleImage(true, false, false);
        }

        /// <summary>
        /// Callers pass a single true flag, so only the matching tab highlight shows.
        /// </summary>
        public void ToggleImage(bool isPoint, bool isPool, bool isDeal)
        {
            point.SetActive(isPoint);
            pool.SetActive(isPool);
            deal.SetActive(isDeal);
        }

        public void OnClickedOnBackButton()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        }

        /// <summary>
        /// The click sound plays for every name. Unknown names only log an error.
        /// </summary>
        public void HandleClickEvents(string eventName)
        {
	        SoundController.PlaySound(SoundType.MainMenuClick);
	        switch (eventName)
            {
                case "cash":
                    OnClickOnMode(GameMode.Cash);
                    break;
                case "tournament":
	                MainMenuController.instance.ShowScreen(MainMenuScreens.Tournament);
                    break;
                case "practice":
                    OnClickOnMode(GameMode.Practice);
                    break;
                case "points":
                    OnClickOnType(GameType.Point);
                    ToggleImage(true, false, false);
                    break;
                case "pool":
                    OnClickOnType(GameType.Pool);
                    ToggleImage(false, true ,false);
                    break;
                case "deal":
                    ToggleImage(false, false, true);
                    OnClickOnType(GameType.Deal);
                    break;
                case "join":
	                MainMenuController.instance.ShowScreen(MainMenuScreens.PrivateTable);
                    break;
                default:
                    Debug.LogError("Unhandled event name found = " + eventName);
                    break;
            }
        }

		/// <summary>
		/// Empty until a fetch succeeds. Picking a type before then opens room selection with no
		/// rooms.
		/// </summary>
		List<RoomData> _rooms = new List<RoomData>();

        private void OnClickOnMode(GameMode mode)
        {
	       _selectedMode = mode;
        }

		/// <summary>
		/// The old selection screen is destroyed first so a repeat click rebuilds it with new
		/// parameters.
		/// </summary>
		private void OnClickOnType(GameType m_type) {
			MainMenuController.instance.DestroyScreen(MainMenuScreens.RoomSelection);
			RoomSelectionParameters roomSelectionParameters = new RoomSelectionParameters(m_type, _selectedMode, _rooms);
			MainMenuController.instance.ShowScreen (MainMenuScreens.RoomSelection, roomSelectionParameters);
		}

		/// <summary>
		/// isSuccess and errorMessage are not read; only a null or empty list counts as failure.
		/// Retry calls DownloadRoomsDetails again with the same callback, so the loop repeats until
		/// rooms arrive.
		/// </summary>
		private void OnRoomFetchResponseFound(bool isSuccess,string errorMessage,List<RoomData> m_RoomsData) {
			if (m_RoomsData == null || m_RoomsData.Count <= 0) {
				MainMenuController.instance.ShowSingleButtonPopUP("Rooms Details not found", delegate
				{
					GameManager.instance.DownloadRoomsDetails(true,OnRoomFetchResponseFound);
				}, "Retry");
			} else {
				_loadingScreen.SetActive(false);
				_rooms = m_RoomsData;
				// Point is selected once the rooms are here.
				StartCoroutine(DelayPointRummy(0));
			}
		}
	}
}
