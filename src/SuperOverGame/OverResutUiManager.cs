/*
 * Fills the ball strips and the winner-history strip from server data. ShowResult puts each
 * scoreboard entry on the strip of its batting team, in the order received. UpdateHistory shows
 * only the newest entries that fit.
 */
using System.Collections.Generic;
using CasinoGames;
using TMPro;
using UnityEngine;

namespace SuperOverGame
{
    // The per-ball strip of each team's over and the strip of past match winners (E, R or T).
    public class OverResutUiManager : MonoBehaviour
    {
        public static OverResutUiManager instance;

        [SerializeField] TMP_Text[] _engBallTexts;
        [SerializeField] TMP_Text[] _rsaBallTexts;
        [SerializeField] TMP_Text[] _historyTexts;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// A wicket shows as "W" whatever runs the ball also made.
        /// </summary>
        public static string GetBallText(ScoreBoard m_ball)
        {
            return m_ball.wicket > 0 ? "W" : m_ball.run.ToString();
        }

        /// <summary>
        /// Only the ball strips are cleared; the history strip keeps its text.
        /// </summary>
        public void ResetAllResult()
        {
            for (int i = 0; i < _engBallTexts.Length; i++) _engBallTexts[i].text = "";
            for (int i = 0; i < _rsaBallTexts.Length; i++) _rsaBallTexts[i].text = "";
        }

        public void ShowResult(SuperOver m_superOver)
        {
            int engBall = 0, rsaBall = 0;
            for (int i = 0; i < m_superOver.scoreBoard.Count; i++)
            {
                // Any team name without "eng" (any case) goes to the second strip.
                bool isEng = m_superOver.scoreBoard[i].battingTeam.ToLower().Contains("eng");
                TMP_Text[] texts = isEng ? _engBallTexts : _rsaBallTexts;
                // Each team has its own counter, so a team's third ball lands in its third slot.
                // Balls past the strip's length are dropped.
                int ball = isEng ? engBall++ : rsaBall++;
                if (ball < texts.Length) texts[ball].text = GetBallText(m_superOver.scoreBoard[i]);
            }
        }

        // The newest results fill the last slots.
        public void UpdateHistory(List<string> m_history)
        {
            for (int i = 0; i < _historyTexts.Length; i++)
            {
                // With 10 results and 6 slots, index runs from 4 to 9. With 3 results, the first
                // three slots are blank.
                int index = m_history.Count - _historyTexts.Length + i;
                _historyTexts[i].text = index >= 0 ? m_history[index] : "";
            }
        }
    }
}
