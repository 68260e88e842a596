/*
 * Coordinates the AnimatableObject components of one screen. It plays their in and out animations
 * either together or staggered, and reports how long they take so callers can wait or delay
 * destruction. In staggered mode each object's startDelay is overwritten with a multiple of
 * ExecutionDelay before playing, so delays set in the editor are replaced. ScreenLoader passes the
 * start boundaries before each play call.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Rummy
{
    public class ScreenAnimationController : MonoBehaviour
    {
        private const bool IS_ANIMATE = true;

        [SerializeField] private AnimatableObject[] listOfAnimatableObject;

        [SerializeField] private bool IsExecuteOnByOne;

        [SerializeField] private float ExecutionDelay;

        [HideInInspector]
        public float totalAnimationTime = 0;

        public void FetchAnimatables()
        {
            // GetComponentsInChildren includes this object itself and, by default, only active
            // children. The serialized list is replaced.
            listOfAnimatableObject = transform.GetComponentsInChildren<AnimatableObject>();
            totalAnimationTime = 0;
            for(int i=0; i<listOfAnimatableObject.Length; i++)
            {
                if(listOfAnimatableObject[i] != null)
                {
                    // This is a sum, not a maximum: two objects of 0.5 s each with a 0.2 s delay
                    // give 1.4.
                    totalAnimationTime += listOfAnimatableObject[i].animationTime + listOfAnimatableObject[i].startDelay;
                }
            }
        }

        public float GetAnimationTime()
        {
            float _time = 0;
            // Staggered mode charges ExecutionDelay per object instead of the object's own
            // startDelay. For example, three objects of 0.5 s with ExecutionDelay 0.1 give 1.8.
            // Null slots add nothing.
            if (IsExecuteOnByOne)
            {
                for (int i = 0; i < listOfAnimatableObject.Length; i++)
                {
                    if (listOfAnimatableObject[i] != null)
                    {
                        _time += ExecutionDelay + listOfAnimatableObject[i].animationTime;
                    }
                }
            }
            else
            {
                for (int i = 0; i < listOfAnimatableObject.Length; i++)
                {
                    if (listOfAnimatableObject[i] != null)
                    {
                        _time += listOfAnimatableObject[i].startDelay + listOfAnimatableObject[i].animationTime;
                    }
                }
            }
            return _time;
        }

        public void SetAnimationStartPosBoundries(Vector2 boundries)
        {
            for (int i = 0; i < listOfAnimatableObject.Length; i++)
            {
                if (listOfAnimatableObject[i] != null)
                {
                    listOfAnimatableObject[i].StoreAnimationBoundries(boundries);
                }
            }
        }

        public void ShowInAnimation()
        {
            float startDelayIncreaser = 0;
            if(IsExecuteOnByOne)
            {
                totalAnimationTime = 0;
            }
            for(int i=0; i<listOfAnimatableObject.Length; i++)
            {
                if(listOfAnimatableObject[i] != null)
                {
                    if(IsExecuteOnByOne)
                    {
                        // The delay is added before the next line overwrites it, so the total
                        // reflects the previous delays rather than the staggered ones.
                        totalAnimationTime += listOfAnimatableObject[i].animationTime + listOfAnimatableObject[i].startDelay;
                        // Delays become 0, ExecutionDelay, 2×ExecutionDelay and so on, in array
                        // order. Null entries do not advance the counter.
                        listOfAnimatableObject[i].startDelay = startDelayIncreaser;
                        startDelayIncreaser += ExecutionDelay;
                    }
                    listOfAnimatableObject[i].ShowInAnimation();
                }
            }
        }

        public void ShowOutAnimation()
        {
            float startDelayIncreaser = 0;
            for (int i = 0; i < listOfAnimatableObject.Length; i++)
            {
                if (listOfAnimatableObject[i] != null)
                {
                    if (IsExecuteOnByOne)
                    {
                        listOfAnimatableObject[i].startDelay = startDelayIncreaser;
                        startDelayIncreaser += ExecutionDelay;
                    }
                    // Out animations are staggered the same way but leave totalAnimationTime
                    // untouched.
                    listOfAnimatableObject[i].ShowOutAnimation();
                }
            }
        }
    }
}
