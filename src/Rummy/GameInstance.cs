/*
 * Holds references to the in-game managers for one game. Six are wired in the inspector through
 * the serialized InGameInstances container. The card submission, result screen and open deck
 * history managers are private and are supplied at runtime through setters.
 */
using UnityEngine;
using Rummy;

namespace Rummy
{
    public class GameInstance : MonoBehaviour
    {
        [SerializeField] private InGameInstances _inGame;

        /// <summary>
        /// Gives read-only access to the container itself; its members remain mutable.
        /// </summary>
        public InGameInstances InGame => _inGame;
        [System.Serializable]
        public class InGameInstances
        {
            public InGameManager inGameManager;
            public InGameUiManager inGameUiManager;
            public SocketController socketController;
            public MultiTableUIManager multiTableUIManager;
            public ScoreboardUiManager ScoreboardUiManager;
            public LastHandUiManager lastHandUIManager;
            /// <summary>
            /// These fields are not serialized, so they start null, and each getter returns null
            /// until its matching setter has been called.
            /// </summary>
            private CardSubmissionUiManager _cardSubmissionUiManager;
            private ResultScreenUiManager _resultScreenUiManager;
            private OpenDeckHistoryUiManager _openDeckHistoryUiManager;

            public void SetCardSubmissionManager(CardSubmissionUiManager cardSubm) {
                _cardSubmissionUiManager = cardSubm;
            }

            public CardSubmissionUiManager GetCardSubmissionUiManager() {
                return _cardSubmissionUiManager;
            }
            public void SetResultScreenUiManager(ResultScreenUiManager cardSubm)
            {
                _resultScreenUiManager = cardSubm;
            }

            public ResultScreenUiManager GetResultScreenUiManager()
            {
                return _resultScreenUiManager;
            }
            public void SetOpenDeckHistoryUiManager(OpenDeckHistoryUiManager openDeckHistory)
            {
                _openDeckHistoryUiManager = openDeckHistory;
            }

            public OpenDeckHistoryUiManager GetOpenDeckHistoryUiManager()
            {
                return _openDeckHistoryUiManager;
            }
        }
    }
}
