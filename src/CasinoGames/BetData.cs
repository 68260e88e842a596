using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// One betting spot of a table: its number, server bet type, stake and the chip shown on it. The chip
    /// object is made by BetHandller on the first bet and removed with the stake.
    /// </summary>
    [Serializable]
    public class BetData
    {
        public static string CHIPS_PREFIX = "";
        public static bool IsTimeAvailableToBet;

        private const string HIGHLIGHT_CHILD = "HighLight";
        private const string CLICK_TO_PLAY_CHILD = "ClickToPlay";

        public string betNumber;
        public string betTypeIndex;
        public double totalBetAmt;
        public GameObject chips;
        public GameObject numberObj;
        public Text chipsText;
        public Image chipsImage;
        public GameObject highLightEffect;
        public GameObject clickToPlayObj;

        private static BetData Create(GameObject m_numberObj, string m_betNumber, string m_betType)
        {
            BetData betData = new BetData();
            betData.numberObj = m_numberObj;
            betData.betNumber = m_betNumber;
            betData.betTypeIndex = m_betType;
            CommonUtility.TryGetGameObjectInChild(m_numberObj.transform, HIGHLIGHT_CHILD, out betData.highLightEffect);
            CommonUtility.SetActiveStatus(betData.highLightEffect, false);
            return betData;
        }

        /// <summary>
        /// Roulette spots are named by what they cover, e.g. "17" or "1_2", and that name is the bet number.
        /// </summary>
        public static BetData CreateRouletteInstance(GameObject m_numberObj, string m_betType)
        {
            return Create(m_numberObj, m_numberObj.name, m_betType);
        }

        public static BetData CreateFunTargetInstance(GameObject m_numberObj, string m_betNumber, string m_betType)
        {
            return Create(m_numberObj, m_betNumber, m_betType);
        }

        public static BetData CreateFunTargetTimerInstance(GameObject m_numberObj, string m_betNumber, string m_betType)
        {
            return Create(m_numberObj, m_betNumber, m_betType);
        }

        public static BetData CreateAndarBaharIntance(GameObject m_numberObj, string m_betNumber, string m_betType)
        {
            return Create(m_numberObj, m_betNumber, m_betType);
        }

        public static BetData CreateDragonVsTigerInstance(GameObject m_numberObj, string m_betNumber, string m_betType)
        {
            BetData betData = Create(m_numberObj, m_betNumber, m_betType);
            CommonUtility.TryGetGameObjectInChild(m_numberObj.transform, CLICK_TO_PLAY_CHILD, out betData.clickToPlayObj);
            return betData;
        }

        public Vector3 GetChipsSpawnPos()
        {
            return numberObj.transform.position;
        }

        public void OnClickOnPlaceBet(double amount)
        {
            totalBetAmt += amount;
            CommonUtility.SetActiveStatus(chips, true);
            if (chipsText != null)
            {
                chipsText.text = CHIPS_PREFIX + UIUtility.MakeString(totalBetAmt);
            }
        }

        /// <summary>
        /// Sets the chip art; a chip without a separate "Chips" image takes it on its own Image.
        /// </summary>
        public void UpdateChipsImage(Sprite sprite)
        {
            Image image = chipsImage != null ? chipsImage : (chips != null ? chips.GetComponent<Image>() : null);
            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        public void RemoveBet()
        {
            totalBetAmt = 0;
            if (chips != null)
            {
                UnityEngine.Object.Destroy(chips);
            }
            chips = null;
            chipsText = null;
            chipsImage = null;
        }

        /// <summary>
        /// Removes the stake and chip; true when there was one to remove.
        /// </summary>
        public bool DeleteBet()
        {
            bool hadBet = totalBetAmt > 0 || chips != null;
            RemoveBet();
            return hadBet;
        }

        public void DoubleUp()
        {
            if (totalBetAmt > 0)
            {
                OnClickOnPlaceBet(totalBetAmt);
            }
        }

        public void ToggleNumberHightLightEffect(bool isShow)
        {
            CommonUtility.SetActiveStatus(highLightEffect, isShow);
        }

        public void ToggleDragonTigerClickToPlayObj(bool isShow)
        {
            CommonUtility.SetActiveStatus(clickToPlayObj, isShow);
        }

        /// <summary>
        /// Shows a stake restored from the server (previous round, or an unclaimed take-bet round) on this spot.
        /// </summary>
        public void ShowLastBet(BetHistory m_betHistory, BetHandller.BettingPlaceData m_bettingPlaceData)
        {
            if (chips == null)
            {
                chips = UnityEngine.Object.Instantiate(m_bettingPlaceData.chipsPrefab, m_bettingPlaceData.chipsSpawnParent);
                chips.transform.position = GetChipsSpawnPos();
                chipsText = chips.transform.Find("Text").GetComponent<Text>();
            }
            totalBetAmt = 0;
            OnClickOnPlaceBet(m_betHistory.betAmount);
        }
    }
}
