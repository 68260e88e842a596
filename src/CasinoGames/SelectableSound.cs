/*
 * Serializable data holders for game history rows, table-number backgrounds and local bet records,
 * some of which fill Unity UI Text components. The HistoryData and LocalBetHistoryData
 * constructors that take values pass result numbers through
 * CommonUtility.ConvertWheelNumberIntoLocalValue for the current scene, so GameManager.instance
 * must exist before they are called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CasinoGames
{
    [Serializable]
    public class HistoryParameters
    {
        public HistoryData res;
        public bool isApplyTextColor;
        public bool isApplyAlignments;
        public bool isApplySprite;
        public TextProperties textProperties;
        public Sprite bgSprite;
    }

    [Serializable]
    public class HistoryData
    {

        public string number;
        public string serverGivenNumber;
        public string bonus;

        /// <summary>
        /// Stores the unconverted server number in serverGivenNumber and the scene-converted form
        /// in number, so both remain available.
        /// </summary>
        public HistoryData(TableHistoryData m_tableHistoryData)
        {
            serverGivenNumber = m_tableHistoryData.number.ToString();
            string num = m_tableHistoryData.number.ToString();

            num = CommonUtility.ConvertWheelNumberIntoLocalValue(num, GameManager.instance.GetCurrentScene());

            number = num;
            bonus = m_tableHistoryData.bonusX.ToString();
        }

        public HistoryData(string m_num, string m_bonus)
        {
            serverGivenNumber = m_num;
            // m_num is reassigned only after its raw value has been saved into serverGivenNumber.
            m_num = CommonUtility.ConvertWheelNumberIntoLocalValue(m_num, GameManager.instance.GetCurrentScene());
            number = m_num;
            bonus = m_bonus;
        }

        public HistoryData()
        {
        }
    }
    [Serializable]
    public class NumberBg
    {
        public string number;
        public Sprite sprite;

        public NumberBg(string m_number, Sprite m_sprite)
        {
            number = m_number;
            sprite = m_sprite;
        }

        public NumberBg()
        {
        }
    }

    [Serializable]
    public class LocalBetHistoryData
    {
        public string handID;
        public double playPoint;
        public double winPoint;
        public string resultNumber;

        /// <summary>
        /// Finds the children named SrNo, GameID, Play, Win and, when isAddBallPos is set, BallPos;
        /// if any is missing, Find returns null and the call throws.
        /// </summary>
        public void UpdateUI(GameObject gm, int index, bool isAddBallPos = false)
        {
            gm.transform.Find("SrNo").GetComponent<Text>().text = index.ToString();
            gm.transform.Find("GameID").GetComponent<Text>().text = handID;
            // The long cast truncates toward zero, so 12.9 shows as "12" and -3.7 as "-3".
            gm.transform.Find("Play").GetComponent<Text>().text = ((long)playPoint).ToString();
            gm.transform.Find("Win").GetComponent<Text>().text = ((long)winPoint).ToString();
            if (isAddBallPos)
            {
                // A null resultNumber shows as empty text.
                gm.transform.Find("BallPos").GetComponent<Text>().text = resultNumber ?? "";
            }
        }

        public LocalBetHistoryData(string m_handId, double m_playPoint, double m_winPoint, string res)
        {
            handID = m_handId;
            playPoint = m_playPoint;
            winPoint = m_winPoint;

            // Only the converted value is kept; the raw res is not stored.
            resultNumber = CommonUtility.ConvertWheelNumberIntoLocalValue(res, GameManager.instance.GetCurrentScene());
        }

        public LocalBetHistoryData()
        {
        }
    }
}
