/*
 * Gives other code a scene object to run and stop coroutines on, and plays a DOTween bounce on any
 * transform.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace TeenPatti
{
    public class TweeningAndRoutineManager : MonoBehaviour
    {
        /// <summary>
        /// Set in each Awake, so the last instance to wake is the one referenced.
        /// </summary>
        public static TweeningAndRoutineManager Instance = null;

        private void Awake()
        {
            Instance = this;
        }

        public Coroutine StartRoutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }


        /// <summary>
        /// Null coroutines are ignored.
        /// </summary>
        public void CloseRoutine(Coroutine coroutine)
        {
            if (coroutine != null)
                StopCoroutine(coroutine);
        }

        #region Bounce Anim
        public void ShowBounceAnimation(Transform t, float defaultScale = 1)
        {
            StartRoutine(BounceAnim(t, defaultScale));
        }

        /// <summary>
        /// Example with defaultScale 1: the scale rises toward 1.5 over 0.2 s, after 0.1 s drops
        /// toward 0.8, and after another 0.1 s returns to 1.
        /// </summary>
        private static IEnumerator BounceAnim(Transform t, float defaultScale)
        {
            t.localScale = Vector3.one * defaultScale;
            var currentScale = t.localScale.x;
            t.DOScale(currentScale * 1.5f, 0.2f);
            yield return new WaitForSeconds(0.1f);
            t.DOScale(currentScale * 0.8f, 0.1f);
            yield return new WaitForSeconds(0.1f);
            t.DOScale(currentScale, 0.1f);
        }
        #endregion
    }
}
