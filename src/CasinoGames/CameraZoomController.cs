using System;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Keeps the initial orthographic camera size and position; ToggleZoom(false) restores them.
    /// </summary>
    public class CameraZoomController : MonoBehaviour
    {
        public static CameraZoomController instance;

        #region PrivateVariables

        /// <summary>
        /// Per-axis factors for the screen boundary passed to Clamp.
        /// </summary>
        readonly Vector2 BOUNDRY_MULTIPLIER = new Vector2(1.7333f, 0.9866f);
        private Vector2 _screenBoundry = Vector2.zero;
        private const float ZOOM_SPEED = 0.1f;
        private const float DRAG_SPEED = 0.5f;
        private const float MIN_ZOOM_LIMIT = 2f;
        private Camera _cam;
        private float _initialCamSize;
        private Vector3 _initialCamPos;
        private DeltaPos _deltaPos = new DeltaPos();
        private bool canZoom = true;
        #endregion

        #region Serializable_Class

        [Serializable]
        public class DeltaPos
        {
            public Vector2 zoomTouch1DeltaPos;
            public Vector2 zoomTouch2DeltaPos;
            public Vector2 dragTouchDeltaPos;

            public void ResetAllDeltaPos()
            {
                // -1 marks "no stored touch", relying on screen coordinates never being negative.
                zoomTouch1DeltaPos = zoomTouch2DeltaPos = Vector2.one * -1;
                dragTouchDeltaPos = Vector2.one * -1;
            }

            public void ResetZoomTouchDeltaPos()
            {
                zoomTouch1DeltaPos = zoomTouch2DeltaPos = Vector2.one * -1;
            }

            public void ResetDragTouchDeltaPos()
            {
                dragTouchDeltaPos = Vector2.one * -1;
            }
        }

        [Serializable]
        public class PinchData
        {
            public float pinchAmount = 0;
            public bool isZoomingOut = false;
            public bool isDragged = false;
        }

        #endregion
        #region UnityMethods
        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            _cam = Camera.main;
            _initialCamSize = _cam.orthographicSize;
            _initialCamPos = _cam.transform.position;

            _deltaPos.ResetAllDeltaPos();
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Disabling zoom also clears the boundary and restores the start view; before Start runs
        /// there is no camera to restore.
        /// </summary>
        public void ToggleZoom(bool isShow)
        {
            canZoom = isShow;
            if (!canZoom)
            {
                _screenBoundry = Vector2.zero;
                if (_cam != null)
                {
                    _cam.transform.position = _initialCamPos;
                    _cam.orthographicSize = _initialCamSize;
                }

            }
        }

        /// <summary>
        /// A pinch needs two frames: the first two-finger frame only stores positions and reports
        /// zero amount.
        /// </summary>
        private PinchData CheckIfZooming()
        {
            PinchData pinchData = new PinchData();
            //Check if we are using two fingers, this will switch to the drag mode

            if (Input.touchCount == 2)
            {
                //Definetly we are dragging...
                pinchData.isDragged = true;
                //We will find the amount of pinch and will switch of we're zooming out or in
                //Find each touch
                Touch touchOne = Input.touches[0];
                Touch touchTwo = Input.touches[1];
                //If one of this touches were just began, there is not pinch yet made. I'm storing the positions so i can calculate the distance
                //between then on the next frame..
                if (_deltaPos.zoomTouch1DeltaPos.x < 0)
                {
                    _deltaPos.zoomTouch1DeltaPos = touchOne.position;
                    _deltaPos.zoomTouch2DeltaPos = touchTwo.position;
                    return pinchData;
                }

                //So now we have the touches, we need to set if we are pinching in or out
                float deltaMagMove = Vector2.Distance(_deltaPos.zoomTouch1DeltaPos, _deltaPos.zoomTouch2DeltaPos);
                float touchDeltaMag = Vector2.Distance(touchOne.position, touchTwo.position);

                // Fingers closer than last frame count as zooming out; pinchAmount is always
                // positive, e.g. distance 200 to 150 gives 50 outward.
                if (deltaMagMove > touchDeltaMag)
                {
                    //Zooming out
                    pinchData.isZoomingOut = true;
                    pinchData.pinchAmount = deltaMagMove - touchDeltaMag;
                }
                else
                {
                    //Zooming in
                    pinchData.isZoomingOut = false;
                    pinchData.pinchAmount = touchDeltaMag - deltaMagMove;
                }

                //Store the position
                _deltaPos.zoomTouch1DeltaPos = touchOne.position;
                _deltaPos.zoomTouch2DeltaPos = touchTwo.position;
            }
            else
            {
                _deltaPos.ResetZoomTouchDeltaPos();
            }

            return pinchData;
        }

        /// <summary>
        /// Returns last position minus current, so dragging right yields negative x; the first
        /// pressed frame returns zero.
        /// </summary>
        private Vector2 GetDragAmount()
        {
            //Check if we are using a single finger
            if (Input.GetMouseButton(0))
            {
                if (_deltaPos.dragTouchDeltaPos.x < 0)
                {
                    //Mouse just pressed, using that position to store the first position
                    _deltaPos.dragTouchDeltaPos = Input.mousePosition;
                    return Vector2.zero;
                }

                //Now us the stored position to see how much was dragged
                Vector2 mouseDeltaPos = Input.mousePosition;

                Vector2 moveAmount = _deltaPos.dragTouchDeltaPos - mouseDeltaPos;

                _deltaPos.dragTouchDeltaPos = mouseDeltaPos;
                return moveAmount;
            }
            _deltaPos.ResetDragTouchDeltaPos();
            return Vector2.zero;
        }

        /// <summary>
        /// Keeps each axis within minus to plus the boundary; e.g. x 5 with boundary 3 becomes 3.
        /// </summary>
        private Vector3 Clamp(Vector3 valueToClamp, Vector2 boundries)
        {
            if (valueToClamp.x < -boundries.x)
            {
                valueToClamp.x = -boundries.x;
            }
            else if (valueToClamp.x > boundries.x)
            {
                valueToClamp.x = boundries.x;
            }

            if (valueToClamp.y < -boundries.y)
            {
                valueToClamp.y = -boundries.y;
            }
            else if (valueToClamp.y > boundries.y)
            {
                valueToClamp.y = boundries.y;
            }

            return valueToClamp;
        }
        #endregion
    }


}
