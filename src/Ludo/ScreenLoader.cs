/*
 * Spawns screen prefabs under per-layer parents on a canvas and tracks one record per open screen.
 * Init supplies the prefab list and derives a world-space off-screen boundary for animations.
 * SpawnScreen looks up the ID and has CheckIfOtherScreenActive animate out and destroy open
 * screens on the same or a higher layer. If that takes time, it calls itself again after a
 * fraction of the longest exit; otherwise it instantiates the prefab, passes parameters and plays
 * the in animation. While waits run, the canvas GraphicRaycaster is disabled so UI clicks are
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
	public class ScreenLoader : MonoBehaviour
	{
		/// <summary>
		/// The retry waits a fifth of the old screens' exit time, so the new screen starts while
		/// they are still animating out. For example, a 1.5 s exit gives a 0.3 s wait.
		/// </summary>
		private const float OLD_SCREEN_DESTROY_ANIMATION_WAITING_TIME_MULTIPLIER = 0.2f;

		/// <summary>
		/// Indexed by the ScreenLayer value cast to int, so it needs an entry for every layer value
		/// in use.
		/// </summary>
		[SerializeField] private Transform[] arrayOfScreenLayers;
		[SerializeField] private Canvas canvas;
		[SerializeField] private List<ScreenData> listOfScreenPrefabs = new List<ScreenData>();
		/// <summary>
		/// Open screens in spawn order. Entries are removed when destroyed, or when their ID is
		/// requested and their object is found gone.
		/// </summary>
		[SerializeField] private List<ScreenData> listOfSpawnedScreens = new List<ScreenData>();
		[SerializeField] private GameObject fetchRecordsWarningPopUP;
		/// <summary>
		/// Lowest layer index whose children take back presses away from the warning pop-up.
		/// </summary>
		[SerializeField] private int warniningPopUpMaxIndex = 0;
		/// <summary>
		/// Static, so it is shared by every loader. It starts at twice the screen size in pixels,
		/// and Init overwrites it with world coordinates when the canvas has a camera.
		/// </summary>
		public static Vector2 animationStartPosBoundry = new Vector2(Screen.width * 2, Screen.height * 2);
		private GraphicRaycaster _graphicRayCaster;
		private IEnumerator screenDestroyWaitingRoutine;

		[System.Serializable]
		public class ScreenDestroyStatus
		{
			public bool isScreenAlreadyOpened;
			public float screenDestroyAnimationTime;
		}

		/// <summary>
		/// Must run before SpawnScreen because it supplies the lookup list. Without a
		/// GraphicRaycaster on the canvas, the click blocker does nothing.
		/// </summary>
		public void Init(List<ScreenData> screenData)
		{
			listOfScreenPrefabs = screenData;

			if (canvas != null)
			{
				if (canvas.TryGetComponent(out GraphicRaycaster graphicRaycaster))
				{
					_graphicRayCaster = graphicRaycaster;
				}

				if (canvas.worldCamera != null)
                {
					Camera mainCam = canvas.worldCamera;
					// Takes a point twenty screen sizes out, at a depth of the negated camera z. A
					// camera at z = -10 gives depth 10, the distance to the z = 0 plane. The point
					// is then converted so the boundary lies far off-screen in world space.
					Vector3 v = new Vector3(Screen.width * 20, Screen.height * 20, mainCam.transform.position.z * -1);
					v = mainCam.ScreenToWorldPoint(v);

					animationStartPosBoundry.x = v.x;
					animationStartPosBoundry.y = v.y;
				}
			}
		}

		private bool IsRayCastEnabled()
		{
			return _graphicRayCaster.enabled;
		}

		void EnableClickBolckerUntilAnimationFinish(float animTime)
		{
			StartCoroutine(WaitAndActivateClickBlocker(animTime));
		}

		/// <summary>
		/// Disables raycasts for the given seconds, then enables them again. With overlapping
		/// calls, the first one to finish enables them, ending the block early for the others.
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

		/// <summary>
		/// The top screen receives the press through SendMessage, which by default logs an error if
		/// no component on it has OnClickedOnBackButton. With no screen open, this loader's virtual
		/// handler runs instead, and subclasses can override it.
		/// </summary>
		public void OnClickOnBack()
		{
			GameObject topLayerScreen = GetTopLayerScreen();

			if (topLayerScreen != null)
			{
				topLayerScreen.SendMessage("OnClickedOnBackButton");
			}
			else
			{
				OnClickedOnBackButton();
			}
		}

		public virtual void OnClickedOnBackButton() { }

		/// <summary>
		/// The old screens were already removed from the tracked list, so the repeat call normally
		/// finds nothing to close and spawns.
		/// </summary>
		private IEnumerator WaitUntilScreenDestroyAndCallAgain(float waitingTime, int id, ScreenParameters screenParameters)
		{
			EnableClickBolckerUntilAnimationFinish(waitingTime);
			yield return new WaitForSeconds(waitingTime);

			SpawnScreen(id, screenParameters);
		}

		public void SpawnScreen(int id, ScreenParameters screenParameters)
		{
			ScreenData screenData = listOfScreenPrefabs.Where(x => x.ID == id).FirstOrDefault();

			if (screenData != null)
			{
				// If the screen is already open, nothing is closed and the call ends. Otherwise
				// every open screen on this layer or above is sent out and destroyed inside this
				// check.
				ScreenDestroyStatus screenDestroyStatus = CheckIfOtherScreenActive(id, (int)screenData.layer);
				if (screenDestroyStatus.isScreenAlreadyOpened)
					return;

				if (screenDestroyStatus.screenDestroyAnimationTime > 0)
				{
					// A pending retry is stopped, so only the latest request spawns after the
					// wait.
					if (screenDestroyWaitingRoutine != null)
						StopCoroutine(screenDestroyWaitingRoutine);

					screenDestroyWaitingRoutine = WaitUntilScreenDestroyAndCallAgain(screenDestroyStatus.screenDestroyAnimationTime * OLD_SCREEN_DESTROY_ANIMATION_WAITING_TIME_MULTIPLIER, id, screenParameters);
					StartCoroutine(screenDestroyWaitingRoutine);
					return;
				}

				// The instance goes under the parent for its layer, and a layer value outside
				// arrayOfScreenLayers throws.
				GameObject spawnedScreen = Instantiate(screenData.screenObject, arrayOfScreenLayers[(int)screenData.layer]);
				// Built from the instance, so animationController points at the spawned copy
				// rather than the prefab.
				ScreenData spawnedScreenData = new ScreenData(id, spawnedScreen, screenData.layer);

				if (spawnedScreen.TryGetComponent(out ScreenParameterHolder screenParameterHolder))
				{
					screenParameterHolder.SetScreenParameters(screenParameters);
				}

				if (spawnedScreen.TryGetComponent(out ScreenAnimationController screenAnimationController))
				{
					screenAnimationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
					screenAnimationController.ShowInAnimation();
				}

				listOfSpawnedScreens.Add(spawnedScreenData);
			}
			else
			{
				Debug.LogError("Null Reference exception found, screen data not found");
			}
		}

		/// <summary>
		/// Uses &gt;=, so opening a layer-1 screen closes open screens on layers 1 and 2 but keeps
		/// layer 0. The longest exit time among the closed screens becomes
		/// screenDestroyAnimationTime. Records with the requested ID whose object is gone are
		/// dropped.
		/// </summary>
		private ScreenDestroyStatus CheckIfOtherScreenActive(int id, int layer)
		{
			ScreenDestroyStatus screenDestroyStatus = new ScreenDestroyStatus();
			screenDestroyStatus.screenDestroyAnimationTime = 0;
			screenDestroyStatus.isScreenAlreadyOpened = false;

			if (IsScreenActive(id))
			{
				screenDestroyStatus.isScreenAlreadyOpened = true;
				return screenDestroyStatus;
			}

			for (int i = 0; i < listOfSpawnedScreens.Count; i++)
			{
				if (listOfSpawnedScreens[i].ID == id)
				{
					if (listOfSpawnedScreens[i].screenObject != null)
					{
						screenDestroyStatus.isScreenAlreadyOpened = true;
						continue;
					}
					else
					{
						// Missing Screen
						listOfSpawnedScreens.RemoveAt(i--);
						continue;
					}
				}

				if ((int)listOfSpawnedScreens[i].layer >= layer)
				{
					float waitingTime = 0;
					if (listOfSpawnedScreens[i].animationController != null)
					{
						listOfSpawnedScreens[i].animationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
						listOfSpawnedScreens[i].animationController.ShowOutAnimation();

						waitingTime = listOfSpawnedScreens[i].animationController.GetAnimationTime();
					}

					if (waitingTime > screenDestroyStatus.screenDestroyAnimationTime)
					{
						screenDestroyStatus.screenDestroyAnimationTime = waitingTime;
					}

					// The delayed Destroy lets the out animation finish. The record leaves the
					// list at once, so the screen stops counting as open right away.
					Destroy(listOfSpawnedScreens[i].screenObject, waitingTime);
					listOfSpawnedScreens.RemoveAt(i--);
				}
			}

			return screenDestroyStatus;
		}

		public bool IsScreenActive(int id)
		{
			for (int i = 0; i < listOfSpawnedScreens.Count; i++)
			{
				if (listOfSpawnedScreens[i].ID == id && listOfSpawnedScreens[i].screenObject != null)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Plays the exit of matching open screens, destroys each after its own exit time, and
		/// blocks clicks for the longest one.
		/// </summary>
		public void DestroyScreen(int id)
		{
			float totalWaitingTime = -1f;

			for (int i = 0; i < listOfSpawnedScreens.Count; i++)
			{
				if (listOfSpawnedScreens[i].ID == id && listOfSpawnedScreens[i].screenObject != null)
				{
					float waitingTime = 0;
					if (listOfSpawnedScreens[i].animationController != null)
					{
						listOfSpawnedScreens[i].animationController.SetAnimationStartPosBoundries(animationStartPosBoundry);
						listOfSpawnedScreens[i].animationController.ShowOutAnimation();

						waitingTime = listOfSpawnedScreens[i].animationController.GetAnimationTime();
					}

					if (waitingTime > totalWaitingTime)
					{
						totalWaitingTime = waitingTime;
					}

					Destroy(listOfSpawnedScreens[i].screenObject, waitingTime);
					listOfSpawnedScreens.RemoveAt(i);
				}
			}

			EnableClickBolckerUntilAnimationFinish(totalWaitingTime);
		}

		/// <summary>
		/// Sorts a copy by layer. OrderBy is stable, so within one layer the latest spawned screen
		/// comes last and wins.
		/// </summary>
		public GameObject GetTopLayerScreen()
		{
			List<ScreenData> listOfProperScreenOrder = listOfSpawnedScreens.OrderBy(o => (int)o.layer).ToList();

			if (fetchRecordsWarningPopUP != null && fetchRecordsWarningPopUP.activeInHierarchy)
			{
				bool hasMoreElementInOtherScreens = false;

				// The warning pop-up is returned only while it is active and no layer from
				// warniningPopUpMaxIndex upward has children. With index 2 and four layers, layers
				// 3 and 2 are checked.
				for (int i = arrayOfScreenLayers.Length - 1; i >= 0 && i >= warniningPopUpMaxIndex; i--)
				{
					if (arrayOfScreenLayers[i].childCount > 0)
					{
						hasMoreElementInOtherScreens = true;
						break;
					}
				}

				if (!hasMoreElementInOtherScreens)
				{
					return fetchRecordsWarningPopUP;
				}
			}

			if (listOfProperScreenOrder.Count > 0)
			{
				// Returns the highest-layer tracked screen whose object still exists, or null if
				// there is none.
				for (int i = listOfProperScreenOrder.Count - 1; i >= 0; i--)
				{
					if (listOfProperScreenOrder[i].screenObject != null)
					{
						return listOfProperScreenOrder[i].screenObject;
					}
				}
			}

			return null;
		}
	}

}
