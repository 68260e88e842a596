using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// Shows the table countdown as two digits and as the fill of a ring, ticking each second of the
    /// betting countdown.
    /// </summary>
    public class CountDownUiManager : MonoBehaviour
    {
        [SerializeField] private Text _countDownText;
        [SerializeField] private Image _countDownFillImage;

        public void UpdateCountDown(ProcessedTimeData m_processTimeData)
        {
            if (_countDownText != null)
            {
                _countDownText.text = m_processTimeData.remainingTime.ToString("00");
            }
            if (_countDownFillImage != null && m_processTimeData.totalTime > 0)
            {
                _countDownFillImage.fillAmount = (float)m_processTimeData.remainingTime / m_processTimeData.totalTime;
            }
            if (!m_processTimeData.isResultCountDown && m_processTimeData.remainingTime > 0)
            {
                SoundManager.instance.PlaySound(SoundTypes.CountDownSound);
            }
        }
    }
}
