/*
 * Moves a set of transforms by a fixed velocity every frame and sends any that reach a left
 * boundary back to a start point, giving an endless scroll. On the first enable it records where
 * each object starts. On each later enable it puts them back there, so every activation begins
 * from the same layout.
 */
using UnityEngine;

namespace CasinoGames
{
    public class BonusMoveAnim : MonoBehaviour
    {
        public Vector3 movingSpeed;
        public Transform[] movingObjects;
        public Transform leftLimit;
        public Transform rightStart;

        private Vector3[] initialPos;

        void OnEnable()
        {
            if (!StoreInitialPos())
            {
                LoadInitialPos();
            }
        }

        private bool StoreInitialPos()
        {
            if (initialPos == null || initialPos.Length == 0)
            {
                this.initialPos = new Vector3[movingObjects.Length];

                for (int i = 0; i < movingObjects.Length; i++)
                {
                    initialPos[i] = this.movingObjects[i].position;
                }
                return true;
            }
            return false;
        }

        private void LoadInitialPos()
        {
            for (int i = 0; i < movingObjects.Length; i++)
            {
                this.movingObjects[i].position = initialPos[i];
            }
        }

        void Update()
        {
            for (int i = 0; i < movingObjects.Length; i++)
            {
                // Translate defaults to local space, so movingSpeed follows each object's own axes
                // and is scaled by frame time to stay frame-rate independent.
                this.movingObjects[i].Translate(movingSpeed * Time.deltaTime);

                // Only x is compared, but the whole position, y and z included, is replaced with
                // rightStart's.
                if (movingObjects[i].position.x <= leftLimit.position.x)
                {
                    this.movingObjects[i].position = rightStart.position;
                }
            }
        }
    }
}
