/*
 * Plays a short DOTween entrance or exit on this object, chosen by animationType: a slide from one
 * screen edge, a scale along one or both axes, or an alpha fade on the CanvasGroup. LoadData
 * records the rest position and scale once, and every slide-in or scale-in tweens the object back
 * to that recorded pose. Both public Show methods first finish any running transform tween and
 * stop the previous coroutine. They then start a coroutine that waits startDelay before tweening,
 * so at most one routine from these methods runs at a time.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Rummy
{
    public class AnimatableObject : MonoBehaviour
    {
        public enum AnimationType
        {
            FromLeft, FromRight, FromTop, FromBottom, ScaleX, ScaleY, ScaleBoth, Alpha
        }

        /// <summary>
        /// Default tween length in seconds, used as the starting value of animationTime.
        /// </summary>
        private const float ANIMATION_TIME = 0.2f;
        private const Ease DEFAULT_IN_EASE = Ease.OutFlash;
        private const Ease DEFAULT_OUT_EASE = Ease.InFlash;
        public AnimationType animationType;

        public float animationTime = ANIMATION_TIME;
        public float startDelay;
        public Ease inEase = DEFAULT_IN_EASE;
        public Ease outEase = DEFAULT_OUT_EASE;
        [SerializeField]
        private CanvasGroup canvasGroup;

        [HideInInspector]
        public Vector3 initialPos, initialScale;
        /// <summary>
        /// Guards LoadData so the rest pose is recorded only on the first call; later calls keep it
        /// even if the object has moved since.
        /// </summary>
        private bool isDataLoaded;
        /// <summary>
        /// Slide distances: x is used for left and right, y for top and bottom. It starts as the
        /// screen size in pixels and can be replaced through StoreAnimationBoundries.
        /// </summary>
        private Vector2 animationBoundries = new Vector2(Screen.width, Screen.height);
        /// <summary>
        /// Holds the running coroutine so StopAnimation can stop it before a new one starts.
        /// </summary>
        private IEnumerator animationRoutine;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It fills
        /// canvasGroup only if a CanvasGroup sits on this same object.
        /// </summary>
        private void Reset()
        {
            CanvasGroup _canvasGroup;
            if (TryGetComponent<CanvasGroup>(out _canvasGroup))
            {
                canvasGroup = _canvasGroup;
            }
        }

        public void LoadData()
        {
            if (!isDataLoaded)
            {
                initialPos = transform.position;
                initialScale = transform.localScale;
            }
            isDataLoaded = true;
        }

        public void StoreAnimationBoundries(Vector2 m_boundries)
        {
            animationBoundries = m_boundries;
        }

        /// <summary>
        /// DOKill(true) completes the transform's tweens, so the object jumps to their end values;
        /// false leaves it where it stopped. Fades started on canvasGroup target the group, not the
        /// transform, and are not killed here.
        /// </summary>
        public void StopAnimation(bool isComplete)
        {
            if (animationRoutine != null)
            {
                StopCoroutine(animationRoutine);
            }
            transform.DOKill(isComplete);
        }

        public void ShowInAnimation()
        {
            // The rest pose must be recorded before StopAnimation completes a tween that could
            // move the object.
            LoadData();
            StopAnimation(true);
            animationRoutine = ShowObjectInAnimation();
            StartCoroutine(animationRoutine);
        }

        public void ShowOutAnimation()
        {
            LoadData();
            StopAnimation(true);
            animationRoutine = ShowObjectOutAnimation();
            StartCoroutine(animationRoutine);
        }

        private IEnumerator ShowObjectOutAnimation()
        {
            // For Alpha the exit sets alpha to 0 at once, with no fade and no startDelay.
            if (animationType == AnimationType.Alpha)
            {
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 0;
                }
            }
            else if (animationType == AnimationType.ScaleX || animationType == AnimationType.ScaleY || animationType == AnimationType.ScaleBoth)
            {
                // The exit scale starts from the current scale, not initialScale. For example,
                // (1,2,1) with ScaleY tweens to (1,0,1).
                Vector3 currentScale = transform.localScale;
                switch (animationType)
                {
                    case AnimationType.ScaleX:
                        currentScale.x = 0;
                        break;
                    case AnimationType.ScaleY:
                        currentScale.y = 0;
                        break;
                    case AnimationType.ScaleBoth:
                        currentScale = Vector3.zero;
                        break;
                }
                yield return new WaitForSeconds(startDelay);
                transform.DOScale(currentScale, animationTime).SetEase(outEase);
            }
            else
            {
                // The slide-out target is the rest position pushed one boundary away. For example,
                // FromRight with boundary (1920,1080) and initialPos.x 300 moves to x 2220;
                // FromTop adds to y and FromBottom subtracts from it.
                Vector3 currentScale = initialPos;
                switch (animationType)
                {
                    case AnimationType.FromLeft:
                        currentScale.x = currentScale.x + -animationBoundries.x;
                        break;
                    case AnimationType.FromRight:
                        currentScale.x = currentScale.x + animationBoundries.x;
                        break;
                    case AnimationType.FromTop:
                        currentScale.y = currentScale.y + animationBoundries.y;
                        break;
                    case AnimationType.FromBottom:
                        currentScale.y = currentScale.y + -animationBoundries.y;
                        break;
                }
                yield return new WaitForSeconds(startDelay);
                transform.DOMove(currentScale, animationTime).SetEase(outEase);
            }
        }

        private IEnumerator ShowObjectInAnimation()
        {
            LoadData();
            // The fade starts at once, not after startDelay. The position branch below also runs
            // for Alpha, where no case applies, so the object is placed at initialPos and tweened
            // to the same spot.
            if (animationType == AnimationType.Alpha && canvasGroup != null)
            {
                canvasGroup.alpha = 0;
                canvasGroup.DOFade(1, animationTime);
            }
            if (animationType == AnimationType.ScaleX || animationType == AnimationType.ScaleY || animationType == AnimationType.ScaleBoth)
            {
                // Axes are collapsed from initialScale and applied instantly, so the object stays
                // hidden during startDelay before it grows back.
                Vector3 currentScale = initialScale;
                switch (animationType)
                {
                    case AnimationType.ScaleX:
                        currentScale.x = 0;
                        break;
                    case AnimationType.ScaleY:
                        currentScale.y = 0;
                        break;
                    case AnimationType.ScaleBoth:
                        currentScale = Vector3.zero;
                        break;
                }
                transform.localScale = currentScale;
                yield return new WaitForSeconds(startDelay);
                transform.DOScale(initialScale, animationTime).SetEase(inEase);
            }
            else
            {
                // The object jumps off-screen first and then tweens to initialPos. For example,
                // FromLeft with boundary x 1920 and initialPos.x 500 starts at x -1420.
                Vector3 currentScale = initialPos;
                switch (animationType)
                {
                    case AnimationType.FromLeft:
                        currentScale.x = currentScale.x + -animationBoundries.x;
                        break;
                    case AnimationType.FromRight:
                        currentScale.x = currentScale.x + animationBoundries.x;
                        break;
                    case AnimationType.FromTop:
                        currentScale.y = currentScale.y + animationBoundries.y;
                        break;
                    case AnimationType.FromBottom:
                        currentScale.y = currentScale.y + -animationBoundries.y;
                        break;
                }
                transform.position = currentScale;
                yield return new WaitForSeconds(startDelay);
                transform.DOMove(initialPos, animationTime).SetEase(inEase);
            }
        }
    }
}
