/*
 * Opens and closes UI screens built from prefabs registered by ID. SpawnScreen instantiates a
 * prefab under the transform for its layer, hands it its ScreenParameters and plays its in
 * animation. Opening a screen first plays the out animation of every other tracked screen on the
 * same or a higher layer and destroys them, delaying the new screen by a fraction of that time.
 * While animations run, clicks are blocked by disabling the canvas GraphicRaycaster. Init supplies
 * the prefabs and caches the raycaster.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    public class ScreenLoader : MonoBehaviour
    {
        /// <summary>
        /// Fraction of the longest closing animation to wait before spawning: a 1.5 s out animation
        /// delays the new screen by 0.3 s.
        /// </summary>
        private const float OLD_SCREEN_DESTROY_ANIMATION_WAITING_TIME_MULTIPLIER = 0.2f;

        [SerializeField] private List<ScreenData> listOfScreenPrefabs = new List<ScreenData>();

        [SerializeField] private List<ScreenData> listOfSpawnedScreens = new List<ScreenData>();

        [SerializeField] private Transform[] arrayOfScreenLayers;

        [SerializeField] private Canvas canvas;

        /// <summary>
        /// Static, so every ScreenLoader shares it, and each Init with a world camera overwrites
        /// it. Before that it holds twice the screen size in pixels.
        /// </summary>
        public static Vector2 animationStartPosBoundry = new Vector2(Screen.width * 2, Screen.height * 2);

        private GraphicRaycaster _graphicRayCaster;

        public void Init(List<ScreenData> screenData)
        {
            listOfScreenPrefabs = screenData;
            if (canvas != null)
            {
                GraphicRaycaster _graph;
                if(canvas.TryGetComponent(out _graph))
                {
                    _graphicRayCaster = _graph;
                }
                if (canvas.worldCamera != null)
                {
                    Camera _camera = canvas.worldCamera;
                    // Projects a point twenty screen sizes away into world space, at a depth equal
                    // to the negated camera z, to give offscreen start positions. For a camera at
                    // z = -10 facing forward, that depth lands on the z = 0 plane.
                    Vector3 _temp = new Vector3(Screen.width * 20, Screen.height * 20, _camera.transform.position.z * -1);
                    _temp = _camera.ScreenToWorldPoint(_temp);
                    animationStartPosBoundry.x = _temp.x;
                    animationStartPosBoundry.y = _temp.y;
                }
            }
        }

        private bool IsRayCastEnabled()
        {
            return _graphicRayCaster.enabled;
        }

        private void EnableClickBolckerUntilAnimationFinish(float animTime)
        {
            StartCoroutine(WaitAndActivateClickBlocker(animTime));
        }

        /// <summary>
        /// Without a raycaster this only waits for the end of the frame. The second null check
        /// covers the canvas being destroyed during the wait.
        /// </summary>
        private IEnumerator WaitAndActivateClickBlocker(float screenAnimationTime)
        {
            if (_graphicRayCaster != null)
            {
                _graphicRayCaster.enabled = false;
                yield return new WaitForSeconds(screenAnimationTime);
                if (_graphicRayCaster != null)
                {
                    _graphicRayCaster.enabled = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        public Vector2 GetAnimationStartPosBoundry()
        {
            return animationStartPosBoundry;
        }

        public Canvas GetCanvas()
        {
            return canvas;
        }

        public void OnClickOnBack()
        {
            var _object = GetTopLayerScreen();
            if(_object!=null)
            {
                // SendMessage calls OnClickedOnBackButton on each component of the top screen's
                // object that defines it, so each screen decides what back means. It logs an error
                // if no component does.
                _object.SendMessage("OnClickedOnBackButton");
            }
            else
            {
                OnClickedOnBackButton();
            }
        }

        /// <summary>
        /// Fallback when no live screen is tracked. It is empty here, and a subclass can override
        /// it.
        /// </summary>
        public virtual void OnClickedOnBackButton()
        {

        }

        /// <summary>
        /// Holds the pending deferred spawn so that a newer request can stop it. Only the latest
        /// request made during a closing animation gets spawned.
        /// </summary>
        IEnumerator screenDestroyWaitingRoutine;
        private IEnumerator WaitUntilScreenDestroyAndCallAgain(float waitingTime, int id,ScreenParameters screenParameters)
        {
            EnableClickBolckerUntilAnimationFinish(waitingTime);
            yield return new WaitForSeconds(waitingTime);
            // By this point the closing entries are gone from listOfSpawnedScreens, so this second
            // call normally finds nothing to close and instantiates.
            SpawnScreen(id, screenParameters);
        }
        public void SpawnScreen(int id, ScreenParameters screenParameters)
        {
            // Takes the first prefab with a matching ID. If there is none, it logs an error and
            // returns.
            ScreenData _screen = listOfScreenPrefabs.Where(x => x.ID == id).FirstOrDefault();

            if (_screen != null)
            {
                // This call has side effects: it starts closing same-or-higher-layer screens
                // before the decision below is made.
                var isScreenAlreadyOpened = CheckIfOtherScreenActive(id, (int)_screen.layer);
                if (isScreenAlreadyOpened.isScreenAlreadyOpened)
                {
                    return;
                }
                else if(isScreenAlreadyOpened.screenDestroyAnimationTime > 0)
                {
                    if (screenDestroyWaitingRoutine != null)
                    {
                        StopCoroutine(screenDestroyWaitingRoutine);
                    }
                    screenDestroyWaitingRoutine = WaitUntilScreenDestroyAndCallAgain(isScreenAlreadyOpened.screenDestroyAnimationTime * OLD_SCREEN_DESTROY_ANIMATION_WAITING_TIME_MULTIPLIER, id, screenParameters);
                    StartCoroutine(screenDestroyWaitingRoutine);
                    return;
                }

                // The layer enum value indexes arrayOfScreenLayers, so each layer needs a
                // transform at that position.
                GameObject m_screenObject = Instantiate(_screen.screenObject,
                    arrayOfScreenLayers[(int)_screen.layer]);

                ScreenData 
                    _screenData = new ScreenData(id, m_screenObject, _screen.layer);

                ScreenParameterHolder _parameterHolder;
                // Parameters are set after Instantiate has already run Awake but before Start, so
                // a screen can read them from Start onward, not from Awake.
                if(m_screenObject.TryGetComponent(out _parameterHolder))
                {
                    _parameterHolder.SetParameters(screenParameters);
                }
                ScreenAnimationController _animationController;
                if (m_screenObject.TryGetComponent(out _animationController))
                {
                    _animationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
                    _animationController.ShowInAnimation();
                }
                // Only tracked screens can be found by IsScreenActive, DestroyScreen and
                // GetTopLayerScreen.
                listOfSpawnedScreens.Add(_screenData);
            }
            else
            {
                Debug.LogError("Null Reference exception found, screen data not found");
            }
        }

        [System.Serializable]
        public class ScreenDestroyStatus
        {
            public bool isScreenAlreadyOpened;
            public float screenDestroyAnimationTime;
        }
        
        /// <summary>
        /// Besides checking, this changes state. It reports opened only when a live screen with
        /// this ID exists. Otherwise it removes dead entries for this ID and closes every screen on
        /// this layer or higher, keeping lower layers. Example: opening a layer-1 screen while
        /// layers 0, 1 and 2 are shown closes layers 1 and 2 and reports the longer of their out
        /// animation times.
        /// </summary>
        private ScreenDestroyStatus CheckIfOtherScreenActive(int id, int layer)
        {
            ScreenDestroyStatus _status = new ScreenDestroyStatus();
            _status.screenDestroyAnimationTime = 0;
            _status.isScreenAlreadyOpened = false;
            if (IsScreenActive(id))
            {
                _status.isScreenAlreadyOpened = true;
                return _status;
            }
            for(int i=0; i<listOfSpawnedScreens.Count; i++)
            {
                if (listOfSpawnedScreens[i].ID == id)
                {
                    if (listOfSpawnedScreens[i].screenObject != null)
                    {
                        _status.isScreenAlreadyOpened = true;
                    }
                    else
                    {
                        listOfSpawnedScreens.RemoveAt(i);
                        // Stepping back after RemoveAt keeps the next entry from being skipped.
                        i--;
                    }
                }
                else if ((int)listOfSpawnedScreens[i].layer >= layer)
                {
                    float screenDestroyAnimationTime = 0;
                    if (listOfSpawnedScreens[i].animationController != null)
                    {
                        listOfSpawnedScreens[i].animationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
                        listOfSpawnedScreens[i].animationController.ShowOutAnimation();
                        screenDestroyAnimationTime = listOfSpawnedScreens[i].animationController.GetAnimationTime();
                    }
                    if(screenDestroyAnimationTime > _status.screenDestroyAnimationTime)
                    {
                        _status.screenDestroyAnimationTime = screenDestroyAnimationTime;
                    }
                    // The object lives until its out animation ends, but its list entry is removed
                    // at once.
                    Destroy(listOfSpawnedScreens[i].screenObject,screenDestroyAnimationTime);
                    listOfSpawnedScreens.RemoveAt(i);
                    i--;
                }
            }
            return _status;
        }

        /// <summary>
        /// Destroyed Unity objects compare equal to null, so entries whose object is gone count as
        /// inactive.
        /// </summary>
        public bool IsScreenActive(int id)
        {
            for (int i = 0; i < listOfSpawnedScreens.Count; i++)
            {
                if(listOfSpawnedScreens[i].ID == id && listOfSpawnedScreens[i].screenObject != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void DestroyScreen(int id)
        {
            // Starts at -1 so that any real time, even 0, replaces it. With no match, -1 is passed
            // on to the click blocker.
            float maxAnimationTime = -1;
            for(int i=0; i<listOfSpawnedScreens.Count; i++)
            {
                if(listOfSpawnedScreens[i].ID == id && listOfSpawnedScreens[i].screenObject != null)
                {
                    float _tempAnimTime = 0;
                    if (listOfSpawnedScreens[i].animationController != null)
                    {
                        listOfSpawnedScreens[i].animationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
                        listOfSpawnedScreens[i].animationController.ShowOutAnimation();
                        _tempAnimTime = listOfSpawnedScreens[i].animationController.GetAnimationTime();
                    }
                    if (_tempAnimTime > maxAnimationTime)
                    {
                        maxAnimationTime = _tempAnimTime;
                    }
                    Destroy(listOfSpawnedScreens[i].screenObject, _tempAnimTime);
                    listOfSpawnedScreens.RemoveAt(i);
                }
            }
            EnableClickBolckerUntilAnimationFinish(maxAnimationTime);
        }

        public GameObject GetTopLayerScreen()
        {
            // OrderBy is stable, so within one layer the later-spawned screen sorts last and wins.
            List<ScreenData> _spawnedscreens = listOfSpawnedScreens.OrderBy(o => o.layer).ToList();
            if (_spawnedscreens.Count > 0)
            {
                // Walks from the highest layer down, skipping entries whose object was destroyed.
                // Returns null when no live entry remains.
                for (int i = _spawnedscreens.Count - 1; i >= 0; i--)
                {
                    if (_spawnedscreens[i].screenObject != null)
                    {
                        return _spawnedscreens[i].screenObject;
                    }
                }
            }

            return null;
        }
    }

    [System.Serializable]
    public class ScreenData
    {
        public int ID;
        public GameObject screenObject;
        public ScreenLayer layer;

        public ScreenAnimationController animationController;

        public ScreenData()
        {

        }

        /// <summary>
        /// Caches the screen's ScreenAnimationController, if it has one, so that closing can
        /// animate without another lookup.
        /// </summary>
        public ScreenData(int m_id, GameObject m_screen, ScreenLayer screenLayer)
        {
            ID = m_id;
            screenObject = m_screen;
            layer = screenLayer;

            ScreenAnimationController _controller;
            if (m_screen.TryGetComponent(out _controller))
            {
                animationController = _controller;
            }
        }
    }

    [System.Serializable]
    public class ScreenParameters
    {
        public object[] objectList;

        /// <summary>
        /// Stays -1 until SetChildScreen assigns a value.
        /// </summary>
        public int childScreenId = -1;

        /// <summary>
        /// AddGameUIManager reads this to decide where its back button leads.
        /// </summary>
        public GameInstance _gameInstances;

        public ScreenParameters()
        {

        }

        public ScreenParameters(params object[] m_parameters)
        {
            objectList = m_parameters;
        }

        public ScreenParameters SetChildScreen(object childScreenEnum)
        {
            // Unboxing to int succeeds only for a boxed int or an int-based enum; anything else
            // throws InvalidCastException. Returning this allows chaining right after the
            // constructor.
            childScreenId = (int)childScreenEnum;
            return this;
        }
    }
}
