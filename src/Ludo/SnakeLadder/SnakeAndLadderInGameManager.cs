/*
 * Reads waypoint positions from the children of a parent transform at Start and then destroys that
 * parent, keeping only the positions. StartGame spawns one player prefab for each entry in
 * playerData and pairs player i with the i-th profile UI returned by SortAndGetProfileUI. Profile
 * slots that are not returned are destroyed, so the set of slots on screen follows the player
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ludo.SnakeLadder
{
    public class SnakeAndLadderInGameManager : MonoBehaviour
    {
        [SerializeField] private Transform _wayPointParent;
        [SerializeField] private GameObject _playerPrefab;
        [SerializeField] private Transform _playerSpawnParent;
        [SerializeField] private ProfileUI[] _profileUI;
        private List<PlayerScript> _playerScripts = new List<PlayerScript>();
        private Vector3[] wayPointPos;
        public void Start() {
            // Positions are copied out before the Destroy below, because the waypoint objects are
            // gone afterwards.
            wayPointPos = new Vector3[_wayPointParent.childCount];
            for (int i = 0; i < wayPointPos.Length; i++) {
                wayPointPos[i] = _wayPointParent.GetChild(i).position;
            }
            Destroy(_wayPointParent.gameObject);
        }
        public void SwitchTurn(string userId)
        {
            for (int i = 0; i < _playerScripts.Count; i++)
            {
            }
        }
        public void StartGame(List<PlayerDetails> playerData)
        {
            List<ProfileUI> profileUIToUse = SortAndGetProfileUI(playerData.Count);
            for (int i = 0; i < playerData.Count; i++)
            {
                PlayerScript spawnedPlayer = Instantiate(_playerPrefab, _playerSpawnParent).GetComponent<PlayerScript>();
                // profileUIToUse must hold at least playerData.Count entries, since it is indexed
                // with i.
                spawnedPlayer.Init(profileUIToUse[i], playerData[i]);
                _playerScripts.Add(spawnedPlayer);
            }
        }
        public List<ProfileUI> SortAndGetProfileUI(int playerCount)
        {
            List<ProfileUI> m_profileUI = new List<ProfileUI>();
            // With one or two players, slots 0 and 2 are returned and slots 1 and 3 are destroyed,
            // which needs at least four slots. A single player still gets two slots, and only the
            // first is used.
            if (playerCount <= 2)
            {
                m_profileUI.Add(_profileUI[0]);
                m_profileUI.Add(_profileUI[2]);
                Destroy(_profileUI[1].gameObject);
                Destroy(_profileUI[3].gameObject);
            }
            else
            {
                // With three or more players, the first playerCount slots are kept in order and
                // the rest are destroyed; for example, three players with four slots keep 0 to 2
                // and destroy 3.
                for (int i = 0; i < playerCount; i++)
                {
                    m_profileUI.Add(_profileUI[i]);
                }
                for (int i = playerCount; i < _profileUI.Length; i++)
                {
                    Destroy(_profileUI[i].gameObject);
                }
            }
            return m_profileUI;
        }

    }
}
