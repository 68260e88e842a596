/*
 * Lets the player choose a room through up to three selectors: a type (the pool or deal value), a
 * player count and a bet. Each selector is a RoomProperties that shows its values as buttons, a
 * slider, or both. Start reads the selection parameters, wires every selector to
 * OnRoomPropertiesChanged and fills the lists from the available rooms. Choices cascade: the type
 * narrows the player counts, the player count narrows the bets, and a bet only refreshes the entry
 * amount shown. Play finds the room matching all three values, checks the table limit, balance and
 * account block, then starts the game from the menu or from inside a running game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Events;

namespace Rummy{


        public class RoomScript : MonoBehaviour, BackClickHandller
    {
public GameInstance _gameInstance;
        /// <summary>
        /// Set in the Inspector. When true, popups go to the in-game UI of _gameInstance, and a
        /// game opens as an extra table instead of replacing the menu.
        /// </summary>
        [SerializeField]bool IsInGame;
       public GameType gameType;
        public GameMode _gameMode;
        [SerializeField]private Text entryAmountText;
        [SerializeField] private Text entryLabel;
        [SerializeField]private GameObject buttonPrefab;

        /// <summary>
        /// Tells the change callback which of the three selectors reported a new value.
        /// </summary>
        [Serializable] public enum PropertyType{Type,Players,Bet}

        [SerializeField]
        private RoomProperties _type;
        [SerializeField]
        private RoomProperties _players;
        [SerializeField]
        private RoomProperties _bet;
        /// <summary>
        /// Full room list for the current game type; every filter starts from a copy of it.
        /// </summary>
        List<RoomData> availableRoomsForThisMode;

        /// <summary>
        /// Distinct values offered by each selector, rebuilt whenever a selection above them
        /// changes.
        /// </summary>
        List<float> listOfTypes = new List<float>();
        List<float> players = new List<float>();
        List<float> bets = new List<float>();
/// <summary>
/// Headings switched by ToggleHeadings: selectPlayer0 for Point, selectPlayer1 with selectPool for
/// Pool, and selectPlayer2 with selectDeal for any other type.
/// </summary>
public GameObject selectPlayer0;
public GameObject selectPlayer1;
public GameObject selectPlayer2;
public GameObject selectPool;
public GameObject selectDeal;

        void Start()
        {


            // Runs only when screen parameters are attached, and objectList[0] must be a
            // RoomSelectionParameters or the cast throws. Init comes before ChangeRoom so the
            // selectors already have their callback and the shared button prefab when their
            // buttons are built.
            if(UtilityScript.GetScreenParameters(this.gameObject,out ScreenParameters _screenParameters)){
                _gameInstance = _screenParameters._gameInstances;
            RoomSelectionParameters _roomSelectionParameters = (RoomSelectionParameters)_screenParameters.objectList[0];
            _gameMode = _roomSelectionParameters.gameMode;
            gameType = _roomSelectionParameters.gameType;
                    Init(_screenParameters._gameInstances);
                    ChangeRoom(_roomSelectionParameters.roomData, _roomSelectionParameters.gameType);
ToggleHeadings(_roomSelectionParameters);
            }
        }

        public void ToggleHeadings(RoomSelectionParameters roomParameters){
       if(roomParameters.gameType == GameType.Point){
        selectPlayer0.SetActive(true);
        selectPlayer1.SetActive(false);
        selectPool.SetActive(false);
        selectPlayer2.SetActive(false);
        selectDeal.SetActive(false);
       }else if(roomParameters.gameType == GameType.Pool){
        selectPlayer1.SetActive(true);
        selectPool.SetActive(true);

        selectPlayer0.SetActive(false);
        selectPlayer2.SetActive(false);
        selectDeal.SetActive(false);
       }else{
        selectPlayer2.SetActive(true);
         selectDeal.SetActive(true);
        
        selectPlayer1.SetActive(false);
        selectPool.SetActive(false);
        selectPlayer0.SetActive(false);
       }

        }



        /// <summary>
        /// Copies this screen's button prefab into the static RoomProperties field, so the
        /// RoomScript initialised last decides the prefab for every selector. gameType must already
        /// be set, since it picks the label text.
        /// </summary>
        public void Init(GameInstance m_gameInstance)
        {
            RoomScript.RoomProperties.buttonPrefab = buttonPrefab;

            if(gameType == GameType.Point){
                entryLabel.text = "Point Value = ";
            }else{
                entryLabel.text = "Entry Amount = ";
            }

            InitializeRooms(m_gameInstance);
        }

        public virtual void OnClickedOnBackButton()
        {
            PlayerPrefs.SetInt("SplashScreenShow", 1);
            SoundController.PlaySound(SoundType.MainMenuClick);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");

            PlayerPrefs.SetInt("SplashScreenShow", 1);
        }

        /// <summary>
        /// Gives each selector the shared change callback and this script, which the selectors use
        /// to run their label coroutine.
        /// </summary>
        public void InitializeRooms(GameInstance m_gameInstance){
            _gameInstance = m_gameInstance;
            _type.Init(OnRoomPropertiesChanged,this);
            _players.Init(OnRoomPropertiesChanged,this);
            _bet.Init(OnRoomPropertiesChanged,this);
        }

        /// <summary>
        /// Clears all three lists and resets every selector to index 0, value -1 and no buttons
        /// before rebuilding, so no choice carries over from another game type.
        /// </summary>
        public void ChangeRoom(List<RoomData> m_rooms, GameType m_gameType)
        {
            gameType = m_gameType;
            availableRoomsForThisMode = m_rooms;
            gameType = m_gameType;
            listOfTypes.Clear();
            players.Clear();
            bets.Clear();
            _type.ChangeGameType(gameType);
            _players.ChangeGameType(gameType);
            _bet.ChangeGameType(gameType);
            UpdateList(m_rooms);
        }

        /// <summary>
        /// Builds the starting lists. For Pool or Deal, the distinct gameOrPoint values are sorted
        /// ascending, and only rooms with the smallest one supply the player counts. Bets come from
        /// rooms with the smallest player count, sorted by fee. Example with rooms as (type,
        /// players, fee): (101,2,10), (101,6,5) and (201,2,20) give types [101,201], players [2,6]
        /// and bets [10].
        /// </summary>
        void UpdateList(List<RoomData> m_rooms, bool isResetValues = false)
        {

            // listOfTypes and players are not cleared here; ChangeRoom clears them before calling
            // this.
            availableRoomsForThisMode = new List<RoomData>(m_rooms);
            
            if (gameType != GameType.Point)
            {
                 m_rooms = m_rooms.OrderBy(o => o.gameOrPoint).ToList();

                for (int i = 0; i < m_rooms.Count; i++)
                {
                    if (!listOfTypes.Contains(m_rooms[i].gameOrPoint))
                    {
                        listOfTypes.Add(m_rooms[i].gameOrPoint);
                    }
                }
                m_rooms = m_rooms.Where(o => o.gameOrPoint == listOfTypes[0]).ToList().OrderBy(x => x.players).ToList();
                for (int i = 0; i < m_rooms.Count; i++)
                {
                    if (!players.Contains(m_rooms[i].players))
                    {
                        players.Add(m_rooms[i].players);
                    }
                }
            }
            else {
                m_rooms = m_rooms.OrderBy(o => o.players).ToList();
                for (int i = 0; i < m_rooms.Count; i++)
                {
                    if (!players.Contains(m_rooms[i].players))
                    {
                        players.Add(m_rooms[i].players);
                    }
                }
            }

            m_rooms = m_rooms.Where(x => x.players == players[0]).ToList().OrderBy(o => o.entryFee).ToList();
            bets.Clear();
            for (int i = 0; i < m_rooms.Count; i++)
            {
                bets.Add(m_rooms[i].entryFee);
            }

            if (gameType != GameType.Point)
            {
                _type.UpdateList(listOfTypes);
                // With isResetValues, each selector is pointed at its first value. ChangeRoom
                // passes false, so the selectors keep selectedValue -1, their own UpdateList finds
                // no match and falls back to index 0.
                if (isResetValues && listOfTypes != null && listOfTypes.Count > 0) { _type.selectedValue = listOfTypes[0]; _type.currentIndex = 0; }
            }

            if (isResetValues)
            {
                if (players != null && players.Count > 0) { _players.selectedValue = players[0]; _players.currentIndex = 0; }
                if (bets != null && bets.Count > 0) { _bet.selectedValue = bets[0]; _bet.currentIndex = 0; }
            }
            // Types are updated before players and bets. UpdateEntryAmount runs last so
            // FindSelectedRoom sees the values each selector has just settled on.
            _players.UpdateList(players);
            _bet.UpdateList(bets);

            UpdateEntryAmount();
        }

        /// <summary>
        /// A bet change only refreshes the amount. Otherwise the rooms are narrowed by the selected
        /// type (skipped for Point) and the player list is rebuilt. Bets are then taken from rooms
        /// with the selected player count, or with the first count if that one is gone. Example:
        /// with 6 players selected, picking type 201 from (201,2,20) and (201,2,30) gives players
        /// [2] and bets [20,30], and the players selector falls back to 2.
        /// </summary>
        public void OnRoomPropertiesChanged(PropertyType m_propertyType, float selectedValue)
        {
            if (m_propertyType == PropertyType.Bet)
            {

                UpdateEntryAmount();
                return;
            }

            List<RoomData> rooms = new List<RoomData>(availableRoomsForThisMode);
            if (gameType != GameType.Point)
            {
                rooms = rooms.Where(o => o.gameOrPoint == _type.selectedValue).ToList().OrderBy(x => x.players).ToList();

                players.Clear();
                for (int i = 0; i < rooms.Count; i++)
                {
                    if (!players.Contains(rooms[i].players))
                    {
                        players.Add(rooms[i].players);
                    }
                }
            }

            // isAccess becomes true when any narrowed room still has the currently selected player
            // count.
            var isAccess = false;
            for (int i = 0; i < rooms.Count; i++)
            {
                if (rooms[i].players == _players.selectedValue)
                {
                    isAccess = true;
                }
            }

            if (isAccess)
            {
                rooms = rooms.Where(o => o.players == _players.selectedValue).ToList().OrderBy(x => x.entryFee).ToList();
            }
            else
            {
                rooms = rooms.Where(o => o.players == players[0]).ToList().OrderBy(x => x.entryFee).ToList();
            }

            bets.Clear();
            for (int i = 0; i < rooms.Count; i++)
            {
                if (!bets.Contains(rooms[i].entryFee))
                {
                    bets.Add(rooms[i].entryFee);
                }
            }
            _players.UpdateList(players);
            _bet.UpdateList(bets);

            UpdateEntryAmount();
        }

        /// <summary>
        /// Shows the fee of the room matching all three selections; if none matches, the previous
        /// text stays.
        /// </summary>
        void UpdateEntryAmount()
        {
            var room = FindSelectedRoom();
            if (room != null)
            {

                entryAmountText.text = UtilityScript.MakeString(room.entryFee);
            }
        }

        /// <summary>
        /// Compares exact float values for type, players and fee against the full room list and
        /// returns the first match, or null.
        /// </summary>
        RoomData FindSelectedRoom()
        {
            List<RoomData> rooms = new List<RoomData>(availableRoomsForThisMode);

            if (gameType != GameType.Point)
            {
                rooms = rooms.Where(x => x.gameOrPoint == _type.selectedValue).ToList();
            }
            return rooms.Where(x => x.players == _players.selectedValue && x.entryFee == _bet.selectedValue).FirstOrDefault();
        }

        /// <summary>
        /// Guards run in order. GameManager must hold fewer than three games, so with three running
        /// a fourth is refused. A matching room must exist. Non-practice rooms need a total balance
        /// of at least the entry fee, so a fee of 50 against a balance of 40 shows a popup. Each
        /// failure shows a single-button popup in the in-game or menu UI, depending on IsInGame.
        /// </summary>
        public void OnClickOnPlay()
        {
            SoundController.PlaySound(SoundType.MainMenuClick);
            if(GameManager.instance.GetAllGames().Count >= 3){
                if(IsInGame){
                 _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("You cannot play more than "+3.ToString()+" table at same time");
                }else{
              MainMenuController.instance.ShowSingleButtonPopUP("You cannot play more than "+3.ToString()+" table at same time");
                }
            }else{


            var room = FindSelectedRoom();
            if (room == null)
            {
                if(IsInGame){
                 _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("Selected room not found");
                }else{
                   MainMenuController.instance.ShowSingleButtonPopUP("Selected room not found");
                }
                return;
            }
            // The room's mode is overwritten with this screen's mode before the balance check,
            // which reads it.
            room.gameMode = _gameMode;

            if (GameMode.Practice != room.gameMode && room.entryFee > PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
            {

                if(IsInGame){
                 _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("You don't have sufficient balance");
                }else{
                   MainMenuController.instance.ShowSingleButtonPopUP("You don't have sufficient balance");
                }
                return;
            }

            StartGame(room);
            }
        }

/// <summary>
/// A blocked account gets a popup and nothing starts. Inside a game, all tables are hidden, the
/// InGame scene is loaded with a new GameData for the room and the AddGame screen closes. From the
/// menu, a private table opens the PrivateTable screen with the room. Other modes destroy the menu
/// root and start the game through SceneManager.instance with an empty string argument.
/// </summary>
public virtual void StartGame(RoomData selectedRoom){

    if(PlayerDataManager.GetPlayerGameDetails().IsAccountOrBetBlock()){
                  if(IsInGame){
                   _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("Your account is blocked please contact to your agent or distributor");
                }else{
                MainMenuController.instance.ShowSingleButtonPopUP("Your account is blocked please contact to your agent or distributor");
                }
        return;
    }


    if(IsInGame){
              GameManager.instance.HideAllGames();
         GameData _gameData = new GameData(selectedRoom);
                SceneManager.instance.LoadScene(Scenes.InGame,_gameData);
    _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.AddGame);
    }else{

        if(_gameMode == GameMode.PrivateTable){
            MainMenuController.instance.ShowScreen(MainMenuScreens.PrivateTable,selectedRoom);
            return;
        }
        
             if(MainMenuController.instance != null){
                    MainMenuController.instance.DestroyScene();
                }


        SceneManager.instance.StartNewGame(selectedRoom,"");
    }
         
}


    /// <summary>
    /// One selector. It holds the ordered values, the current index and the selected value, and
    /// draws them as buttons in container and/or on a slider. User changes reach RoomScript through
    /// the callback passed to Init.
    /// </summary>
    [Serializable]
    public class RoomProperties
    {
        /// <summary>
        /// Static, so all selectors share the prefab that RoomScript.Init assigned last.
        /// </summary>
        public static GameObject buttonPrefab;

        public PropertyType propertyType;
        public Transform container;
        public int currentIndex;
        public Button nextButton;
        public Button prevButton;
        public Text label;
        public Slider slider;
        public Text sliderMinText;
        public Text sliderMaxText;

        public List<float> valuesList = new List<float>();

        /// <summary>
        /// -1 means nothing chosen yet, so the next UpdateList falls back to index 0.
        /// </summary>
        public float selectedValue = -1;

        /// <summary>
        /// Sentinel far below any real position; the first label move replaces it with the label's
        /// actual starting position.
        /// </summary>
        Vector3 initialLabelPos = Vector3.one * -100000;
        /// <summary>
        /// Copies the new values and keeps the current choice if its value is still present,
        /// otherwise resets to index 0. Buttons are rebuilt only when the list changed or the value
        /// was lost. Example: with [2,4,6] and 4 selected, new values [2,6] reset the index to 0,
        /// and UpdateText then selects 2. A list given here needs at least one value when a slider
        /// is assigned, because both captions index into it.
        /// </summary>
        public void UpdateList(List<float> m_valuesList)
        {
        var _isListMatch = UtilityScript.MatchList(valuesList,m_valuesList);
            valuesList = new List<float>(m_valuesList);
            var isFound = false;
            for (int i = 0; i < valuesList.Count; i++)
            {
                if (valuesList[i] == selectedValue)
                {
                    currentIndex = i;
                    isFound = true;
                    break;
                }
            }
    
            if (!isFound)
            {
                currentIndex = 0;
            }

            if (slider != null)
            {
                slider.minValue = 0;
                slider.maxValue = m_valuesList.Count - 1;
                sliderMinText.text = m_valuesList[0] + "";
                sliderMaxText.text = m_valuesList[m_valuesList.Count - 1] + "";
                // Setting slider.value fires the slider's onValueChanged when the value differs,
                // which can report back to RoomScript from inside this update.
                slider.value = currentIndex;
            }
            
            if(!_isListMatch || !isFound){
                UpdateText();
            }
        }

        /// <summary>
        /// Casting the slider value to int truncates it to an index; an index past the list is
        /// ignored and nothing is reported.
        /// </summary>
        public void OnSliderValueChange()
        {
            if (slider != null)
            {
                var index = (int)slider.value;
            if (valuesList != null && valuesList.Count > index) {
                   currentIndex = (int)slider.value;
                    selectedValue = valuesList[currentIndex];
                    _propertyCheckCallBack?.Invoke(propertyType, selectedValue);
            }
             
            }
        }

        /// <summary>
        /// Selects the value at currentIndex. If a container exists, it recreates one button per
        /// value and disables the current one so it reads as selected. Each listener captures its
        /// own copy of the loop index; capturing i directly would give every button the final value
        /// of i.
        /// </summary>
        public void UpdateText()
        {
            selectedValue = valuesList[currentIndex];

            if (container != null)
            {
                UtilityScript.DestroyAllChild(container,0);
                for (int i = 0; i < valuesList.Count; i++)
                {
                    int index = i;
                    var g = GameObject.Instantiate(buttonPrefab, container);
                    g.transform.Find("Text").GetComponent<Text>().text = valuesList[index] + "";

                    var b = g.GetComponent<Button>();

                    if (currentIndex == index)
                    {
                        b.interactable = false;
                    }
                    else
                    {
                        b.interactable = true;
                    }

                    b.onClick.AddListener(() =>
                    {
                        OnClickOnButton(index);
                    });
                }

                // The coroutine runs on the RoomScript because this serializable class is not a
                // MonoBehaviour and cannot start one.
                if (label != null && container != null && roomScript != null)
                {
                    roomScript.StartCoroutine(WaitAndUpdateLabelPos());
                }
            }
        }

        /// <summary>
        /// After two end-of-frame waits, parents the label under the container at local zero and
        /// then restores its parent. This moves the label to the container's origin, after which
        /// its first recorded y is put back.
        /// </summary>
        IEnumerator WaitAndUpdateLabelPos()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            if (initialLabelPos.x <= -9000) initialLabelPos = label.transform.position;
            var parent = label.transform.parent;
            label.transform.parent = container;
            label.transform.localPosition = Vector3.zero;
            label.transform.parent = parent;
            var pos = label.transform.position;
            pos.y = initialLabelPos.y;
            label.transform.position = pos;
        }

        /// <summary>
        /// A button click rebuilds the buttons for the new index and then reports the value to
        /// RoomScript.
        /// </summary>
        void OnClickOnButton(int index)
        {
            SoundController.PlaySound(SoundType.MainMenuClick);
            currentIndex = index;
            UpdateText();
            _propertyCheckCallBack?.Invoke(propertyType, valuesList[currentIndex]);
        }

        /// <summary>
        /// Prev and next report the value at currentIndex after stepping, or 0 if the index lies
        /// past the list. With a slider, the step goes through slider.value, so the slider listener
        /// runs OnSliderValueChange as well.
        /// </summary>
        public void Init(System.Action<PropertyType, float> onPropertyChangeCallBack, RoomScript m_roomScript)
        {
            _propertyCheckCallBack = onPropertyChangeCallBack;
            roomScript = m_roomScript;

            if (slider != null)
            {
                slider.value = 0;
                slider.onValueChanged.AddListener(delegate
                {
                    OnSliderValueChange();
                });
            }

            if (prevButton != null)
            {
                prevButton.onClick.AddListener(delegate
                {
                    OnClickOnPrevButton();
                    if (valuesList.Count > currentIndex) {
                        onPropertyChangeCallBack?.Invoke(propertyType, valuesList[currentIndex]);
                } else {
                    onPropertyChangeCallBack?.Invoke(propertyType, 0); }
                });
            }

            if (nextButton != null)
            {
                nextButton.onClick.AddListener(delegate
                {
                    OnClickOnNextButton();
                    if (valuesList.Count > currentIndex) {
                        onPropertyChangeCallBack?.Invoke(propertyType, valuesList[currentIndex]);
                } else {
                    onPropertyChangeCallBack?.Invoke(propertyType, 0); }
                });
            }
        }
        Action<PropertyType, float> _propertyCheckCallBack;

        RoomScript roomScript;

        /// <summary>
        /// Clears the selector for a new game type. Only the Type selector changes its heading:
        /// Pool and Deal show it with a matching label, and any other type hides both label and
        /// container.
        /// </summary>
        public void ChangeGameType(GameType m_type)
        {
            currentIndex = 0; selectedValue = -1; valuesList.Clear();
            if (container != null) { UtilityScript.DestroyAllChild(container,0); }

            if (slider != null)
            {
                slider.value = 0;
            }

            if (label != null && propertyType == PropertyType.Type)
            {
                label.gameObject.SetActive(true);
                container.gameObject.SetActive(true);
                if (m_type == GameType.Pool)
                {
                    label.text = "Pool Type";
                }
                else if(m_type == GameType.Deal)
                {
                    label.text = "Deal Type";
                }
                else
                {
                    label.gameObject.SetActive(false);
                    container.gameObject.SetActive(false);
                }
            }
        }
       
        /// <summary>
        /// Steps only while a next value exists. With a slider, the change flows through its
        /// value-changed listener; without one, the buttons are rebuilt directly.
        /// </summary>
        public void OnClickOnNextButton()
        {
            SoundController.PlaySound(SoundType.MainMenuClick);
            if (currentIndex < valuesList.Count - 1)
            {
                currentIndex++;

                if (slider != null)
                {
                    slider.value = currentIndex;
                }
                else
                {
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// Steps only while above index 0 and updates the slider or the buttons the same way as the
        /// next button.
        /// </summary>
        public void OnClickOnPrevButton()
        {
            SoundController.PlaySound(SoundType.MainMenuClick);
            if (currentIndex > 0)
            {
                currentIndex--;
                if (slider != null)
                {
                    slider.value = currentIndex;
                }
                else
                {
                    UpdateText();
                }
            }
        }

    }

    }

    
}
