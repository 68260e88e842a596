/*
 * Runs the in-game settings screen. On Start it takes the game instance from the screen parameters
 * and loads the saved settings JSON from PlayerPrefs, falling back to defaults. Each sound or
 * vibration button flips one flag, then calls UpdateData(true), which refreshes the on/off
 * sprites, saves the settings and sends them to SoundController. ApplyTable stores the table
 * chosen in the scroll list, saves the settings, asks the in-game UI manager to switch the table
 * and closes this screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Rummy
{
    public class InGameSettingsUiManager : ClickListner
    {
        GameInstance _gameInstances;
        [SerializeField] GameObject changeTableScreen;
        [SerializeField] ScrollManager scrollManager;
        [SerializeField] Image sfxImage, vibrationImage, bgMusicImage;
        [SerializeField] Sprite onSprite, offSprite;
        SettingsData _settingsData = new SettingsData();
      
        void Start()
        {
            ScreenParameters screenParameters;
            if (UtilityScript.GetScreenParameters(this.gameObject, out screenParameters))
            {
                _gameInstances = screenParameters._gameInstances;
            }

            if (PlayerPrefs.HasKey(PrefsKeys.Settings.ToString()))
            {
                _settingsData = JsonUtility.ParseIntoObject<SettingsData>(PlayerPrefs.GetString(PrefsKeys.Settings.ToString()));
            }
            else
            {
                _settingsData = new SettingsData();
            }
            // Passes false because the values were just read from storage, so nothing is written
            // back; the sprites and sound settings are still applied.
            UpdateData(false);
        }

        /// <summary>
        /// isWrite decides only whether the settings are saved; the sprites and the SoundController
        /// calls run on every call.
        /// </summary>
        void UpdateData(bool isWrite)
        {
            sfxImage.sprite = _settingsData.sfx ? onSprite : offSprite;
            vibrationImage.sprite = _settingsData.vibrations ? onSprite : offSprite;
            bgMusicImage.sprite = _settingsData.music ? onSprite : offSprite;

            if (isWrite)
            {
                PlayerPrefs.SetString(PrefsKeys.Settings.ToString(), JsonUtility.ParseIntoString(_settingsData));
            }

            SoundController.UpdateSoundSettings(_settingsData);
            SoundController.ToggleBgMusic( _settingsData.music);
        }

        public void OnClickOnBackButton()
        {
            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.Settings);
        }

        public void ToggleChangeTableScreen(bool isShow) {
        }


        public void ApplyTable() {
            // Saves the whole settings object, so the current toggle states are written together
            // with the new table index.
            _settingsData.tableSelctedIndex = scrollManager.GetSelectedIndex();
            PlayerPrefs.SetString(PrefsKeys.Settings.ToString(), JsonUtility.ParseIntoString(_settingsData));
            // ChangeTable ignores an index that is not below the length of tableSprites, but the
            // index is still saved above.
            _gameInstances.InGame.inGameUiManager.ChangeTable(scrollManager.GetSelectedIndex());
            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.Settings);
        }

        public override void OnClickOnButton(ClickEvents clickEvents)
        {
            SoundController.PlaySound(SoundType.Click);
            switch (clickEvents)
            {
                case ClickEvents.Back:
                    OnClickOnBackButton();
                    break;
                case ClickEvents.SFX:
                    // Each toggle case flips its flag first so that UpdateData shows, saves and
                    // applies the new value.
                    _settingsData.sfx = !_settingsData.sfx;
                    UpdateData(true);
                    break;
                case ClickEvents.Vibrations:
                    _settingsData.vibrations = !_settingsData.vibrations;
                    UpdateData(true);
                    break;
                case ClickEvents.BgMusic:
                    _settingsData.music = !_settingsData.music;
                    UpdateData(true);
                    break;
            }
        }

    }
}
