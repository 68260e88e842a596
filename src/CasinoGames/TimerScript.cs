/*
 * Counts down a server-supplied timer once per second and reports each value through one
 * registered callback. UpdateCountDown replaces any running countdown with a coroutine. The
 * coroutine does not decrement a counter; it recomputes the seconds left from the stored remaining
 * time and the real time elapsed since that data was stored, so late frames do not add up to
 * drift. Only one countdown runs at a time, and StopTimer and OnDestroy end it.
 */
namespace CasinoGames
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Snapshot handed to the callback. The countdown creates one instance and overwrites it on
    /// every tick, so a receiver that keeps the reference sees it change.
    /// </summary>
    [System.Serializable]
    public class ProcessedTimeData
    {
        public int remainingTime;
        public int totalTime;
        public int betStopTime;
        public bool isResultCountDown;
        public ProcessedTimeData()
        {
            remainingTime = 0;
        }
    }

    public class TimerScript : MonoBehaviour
    {
        public static TimerScript instance;

        private System.Action<ProcessedTimeData> callBack;

        private IEnumerator _timerRoutine;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (_timerRoutine != null)
            {
                StopCoroutine(_timerRoutine);
            }
        }

        /// <summary>
        /// Replaces any earlier callback, because only one listener is kept.
        /// </summary>
        public void SetCallBackMethod(System.Action<ProcessedTimeData> m_callBack)
        {
            this.callBack = m_callBack;
        }

        public void StopTimer()
        {
            if (_timerRoutine != null)
            {
                StopCoroutine(_timerRoutine);
            }
        }

        /// <summary>
        /// extraTime is added to the passed data's own remainingTime, so passing the same object
        /// again carries the earlier addition. Unity runs a started coroutine up to its first yield
        /// at once, so the callback fires once before this method returns.
        /// </summary>
        public void UpdateCountDown(TableMessageData tableMessageData, bool isResultTimer, int extraTime = 0)
        {
            if (tableMessageData != null)
            {
                if (tableMessageData.time != null)
                {
                    tableMessageData.time.remainingTime += extraTime;
                }
            }

            if (_timerRoutine != null)
            {
                StopCoroutine(_timerRoutine);
            }

            _timerRoutine = WaitAndUpdateTimer(tableMessageData, isResultTimer);

            StartCoroutine(_timerRoutine);
        }
        public void UpdateCountDown(GameCountDown m_gameCountDown)
        {
            if (_timerRoutine != null)
            {
                StopCoroutine(_timerRoutine);
            }

            _timerRoutine = WaitAndUpdateTimer(m_gameCountDown);

            StartCoroutine(_timerRoutine);
        }

        /// <summary>
        /// For a result countdown, the betting seconds are folded in so that one timer spans both
        /// phases. With 52 betting seconds, 10 result seconds and 5 result seconds left,
        /// remainingTime becomes 57 and totalTime becomes 62. These additions are written into the
        /// passed room data.
        /// </summary>
        private IEnumerator WaitAndUpdateTimer(TableMessageData tableMessageData, bool isResultTimer)
        {
            // Starting above zero only lets the loop make its first pass; the real value is
            // computed inside the loop.
            int remaniningTime = 10;

            if (isResultTimer == true)
            {
                tableMessageData.time.remainingTime += tableMessageData.roomDetails.bettingSeconds;

                tableMessageData.roomDetails.bettingSeconds += tableMessageData.roomDetails.resultSeconds;
            }

            ProcessedTimeData processTimeData = new ProcessedTimeData();
            processTimeData.isResultCountDown = isResultTimer;
            processTimeData.totalTime = tableMessageData.roomDetails.bettingSeconds;
            processTimeData.betStopTime = tableMessageData.roomDetails.resultSeconds;
            // The loop ends after it has reported 0 once.
            while (remaniningTime > 0)
            {
                // The cast keeps whole seconds only: 30 seconds stored at 100.0 s and read at
                // 107.6 s gives 7 elapsed and 23 remaining.
                double timeElapsedWhenGettingData = Time.realtimeSinceStartupAsDouble - tableMessageData.time.timeWhenDataStore;
                remaniningTime = tableMessageData.time.remainingTime - (int)timeElapsedWhenGettingData;

                if (remaniningTime < 0)
                {
                    remaniningTime = 0;
                }

                processTimeData.remainingTime = remaniningTime;

                callBack?.Invoke(processTimeData);

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Same loop for a plain game countdown, without the result-phase adjustment or the bet
        /// stop time.
        /// </summary>
        private IEnumerator WaitAndUpdateTimer(GameCountDown m_gameCountDown)
        {
            int remaniningTime = 10;

            ProcessedTimeData processTimeData = new ProcessedTimeData();
            processTimeData.totalTime = m_gameCountDown.totalTime;
            while (remaniningTime > 0)
            {
                double timeElapsedWhenGettingData = Time.realtimeSinceStartupAsDouble - m_gameCountDown.timeWhenDataStore;
                remaniningTime = m_gameCountDown.remainingTime - (int)timeElapsedWhenGettingData;

                if (remaniningTime < 0)
                {
                    remaniningTime = 0;
                }

                processTimeData.remainingTime = remaniningTime;

                callBack?.Invoke(processTimeData);

                yield return new WaitForSeconds(1);
            }
        }
    }
}
