/*
 * Plays the in and out animations of the AnimatableObjects under a screen and reports how long
 * they take, which ScreenLoader uses to delay destruction and block clicks. Children come from the
 * inspector or from FetchAnimatables. ScreenLoader calls SetAnimationStartPosBoundries before each
 * show call so every child knows its off-screen start. With IsExecuteOnByOne set, the controller
 * overwrites each child's startDelay; otherwise each child keeps its own delay.
 */
using UnityEngine;

namespace Ludo
{
    public class ScreenAnimationController : MonoBehaviour
    {
        [SerializeField] private AnimatableObject[] listOfAnimatableObject;
        [SerializeField] private bool IsExecuteOnByOne;
        [SerializeField] private float ExecutionDelay;

        /// <summary>
        /// Sum of animationTime plus startDelay over the non-null children. It is rebuilt by
        /// FetchAnimatables and, in one-by-one mode, by ShowInAnimation. GetAnimationTime works out
        /// its own figure instead.
        /// </summary>
        [HideInInspector] public float totalAnimationTime;

        public void FetchAnimatables()
        {
            // GetComponentsInChildren also checks this object itself and, by default, skips
            // inactive objects.
            listOfAnimatableObject = transform.GetComponentsInChildren<AnimatableObject>();
            totalAnimationTime = 0;
            for(int i = 0; i < listOfAnimatableObject.Length; i++)
            {
                if (listOfAnimatableObject[i] != null)
                {
                    totalAnimationTime += listOfAnimatableObject[i].animationTime + listOfAnimatableObject[i].startDelay;
                }
            }
        }

        /// <summary>
        /// The times are summed, not maxed. In one-by-one mode each child adds ExecutionDelay plus
        /// its animationTime, so three children of 0.3 s with a 0.1 s delay give 1.2 s. Otherwise
        /// each child adds its own startDelay plus animationTime.
        /// </summary>
        public float GetAnimationTime()
		{
            float totalWaitingTime = 0;
            if (IsExecuteOnByOne)
			{
				for (int i = 0; i < listOfAnimatableObject.Length; i++)
				{
                    if (listOfAnimatableObject[i] != null)
                    {
                        totalWaitingTime += ExecutionDelay + listOfAnimatableObject[i].animationTime;
                    }
				}
			}
            else
			{
				for (int i = 0; i < listOfAnimatableObject.Length; i++)
				{
					if (listOfAnimatableObject[i] != null)
					{
						totalWaitingTime += listOfAnimatableObject[i].startDelay + listOfAnimatableObject[i].animationTime;
					}
				}
			}

			return totalWaitingTime;
		}

		/// <summary>
		/// Hands the same boundary vector to every non-null child.
		/// </summary>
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
            float totalWaitingTime = 0;
            if (IsExecuteOnByOne)
            {
				// Cleared so the loop below rebuilds the total from scratch.
				totalAnimationTime = 0;
			}

			for (int i = 0; i < listOfAnimatableObject.Length; i++)
			{
				if (listOfAnimatableObject[i] != null)
				{
                    if (IsExecuteOnByOne)
					{
						// Reads the child's previous startDelay before the next line overwrites it
						// with a stagger offset. Child i gets i × ExecutionDelay, so with a 0.1 s
						// delay the offsets are 0, 0.1, 0.2.
						totalAnimationTime += listOfAnimatableObject[i].animationTime + listOfAnimatableObject[i].startDelay;
						listOfAnimatableObject[i].startDelay = totalWaitingTime;
						totalWaitingTime += ExecutionDelay;
					}

					listOfAnimatableObject[i].ShowInAnimation();
				}
			}
		}

		/// <summary>
		/// Plays the out animation on each non-null child, first overwriting startDelay in
		/// one-by-one mode.
		/// </summary>
		public void ShowOutAnimation()
		{
			for (int i = 0; i < listOfAnimatableObject.Length; i++)
			{
                float totalWaitingTime = 0;
                if (listOfAnimatableObject[i] != null)
				{
                    if (IsExecuteOnByOne)
					{
						listOfAnimatableObject[i].startDelay = totalWaitingTime;
						totalWaitingTime += ExecutionDelay;
					}
                    listOfAnimatableObject[i].ShowOutAnimation();
				}
			}
		}
	}
}
