/*
 * Turns mouse input over 2D colliders tagged "Number" into bet callbacks. A left press calls the
 * click callback once at once, then after half a second repeats it every 0.1 seconds while the
 * pointer stays put; a right press calls the second callback once. Init must supply the callbacks
 * and ToggleBetting(true) must run before any input is handled. At most one repeat coroutine runs,
 * tracked in a field so that a new press or a release stops it. BetHighLightData gathers child
 * objects of a parent by their names and hides them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace CasinoGames
{
	public class BetClickDetector : MonoBehaviour
	{
		[SerializeField] List<BetHighLightData> _highLightObjects = new List<BetHighLightData>();

		[SerializeField] Transform _betHighLightEffectParent;
		[SerializeField] Transform _circularBetsParent;
		[SerializeField] Transform numberColliderData;
		private bool _isBettingEnabled;

		/// <summary>
		/// Screen position of the latest left press; the repeat routine compares it with the live
		/// pointer to stop as soon as the pointer moves.
		/// </summary>
		Vector2 _mouseDownPos;
		Action<string> _onClickOnNumber;
		Action<string> _onLongPressOrRightClickOnNumber;

		/// <summary>
		/// Handle to the running repeat routine, kept so StopCoroutine can end it; the routine sets
		/// it back to null when it ends by itself.
		/// </summary>
		IEnumerator _placeBetRoutine;
		bool _isLongPressed;
		const float LONG_PRESS_DURATION_FOR_UNDO = 0.5f;
		public bool isShowHighLightEffect;

		public void Init(Action<string> m_onClickOnNumber, Action<string> m_onLongPressOrRightClickOnNumber)
		{
			_onClickOnNumber = m_onClickOnNumber;
			_onLongPressOrRightClickOnNumber = m_onLongPressOrRightClickOnNumber;
		}

		public void ToggleBetting(bool m_isEnabled)
		{
			_isBettingEnabled = m_isEnabled;
		}

		void Update()
		{
			CheckInput();
		}

		void CheckInput()
		{
			// While betting is off every button is ignored, including a release; the repeat loop
			// checks the same flag, so it still ends on its own.
			if (!_isBettingEnabled) { return; }

			if (Input.GetMouseButtonDown(0))
			{
				_mouseDownPos = Input.mousePosition;
				if (CastRay(out GameObject hittedObj))
				{
					if (hittedObj.tag == "Number")
					{
						TogglePlaceBetRoutine(true, hittedObj.name, _mouseDownPos);
					}
				}
			}
			// A release stops any repeat and returns, so a right press in the same frame is not
			// handled.
			if (Input.GetMouseButtonUp(0))
			{
				TogglePlaceBetRoutine(false, "", Vector2.one);
				return;
			}
			if (Input.GetMouseButtonDown(1))
			{
				if (CastRay(out GameObject hittedObj))
				{
					if (hittedObj.tag == "Number")
					{
						var betBoxName = hittedObj.name;
						_onLongPressOrRightClickOnNumber?.Invoke(betBoxName);
					}
				}
			}
		}

		void TogglePlaceBetRoutine(bool isShow, string num, Vector2 mousePos)
		{
			if (isShow)
			{

				// Stopping the old routine first keeps two routines from firing the callback for
				// one held button.
				if (_placeBetRoutine != null) { StopCoroutine(_placeBetRoutine); }
				_placeBetRoutine = PlaceBetRoutine(num, mousePos);
				StartCoroutine(_placeBetRoutine);
			}
			else
			{
				if (_placeBetRoutine != null) { StopCoroutine(_placeBetRoutine); }
			}
		}

		IEnumerator PlaceBetRoutine(string num, Vector2 mousePos)
		{
			// While the ticket history screen is open, a press places no bet at all.
			if (InGameUiManager.instance.ticketHistoryScreen != null && InGameUiManager.instance.ticketHistoryScreen.activeInHierarchy)
			{
				yield break;
			}
			_onClickOnNumber?.Invoke(num);
			// Held still for one second, this gives one call at the press, then calls at roughly
			// 0.5, 0.6, 0.7, 0.8, 0.9 and 1.0 seconds, depending on frame timing.
			yield return new WaitForSeconds(0.5f);
			while (true)
			{
				// Exact equality, so a move of one pixel ends the repeat.
				if (!_isBettingEnabled || mousePos != (Vector2)Input.mousePosition)
				{
					_placeBetRoutine = null;
					break;
				}
				_onClickOnNumber?.Invoke(num);
				yield return new WaitForSeconds(0.1f);
			}
		}

		bool CastRay(out GameObject hitObject)
		{
			// Casts the camera ray through the pointer into the 2D physics world and takes the
			// first collider it meets; this needs a camera tagged as main.
			RaycastHit2D hitInfo = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
			if (hitInfo)
			{
				if (hitInfo.collider != null)
				{
					hitObject = hitInfo.collider.gameObject;
					return true;
				}
			}
			hitObject = null;
			return false;
		}
	}

	[Serializable]
	public class BetHighLightData
	{
		public string number;
		public List<GameObject> associatedObjects = new List<GameObject>();

		/// <summary>
		/// Always adds the child named exactly like the number. Non-circular example: "1_2" adds
		/// "1_2", then "1" and "2". Circular example: for "3_5", every child without an "s" whose
		/// name, before its first underscore, is "3" or "5" is added. Numbers containing "s" add
		/// only the exact match.
		/// </summary>
		public BetHighLightData(string m_number, Transform parentObj, bool m_isCircularBets)
		{
			number = m_number;
			if (parentObj.Find(number) != null)
			{
				associatedObjects.Add(parentObj.Find(number).gameObject);
			}

			if (m_isCircularBets)
			{
				if (!number.Contains("s"))
				{
					var splitString = number.Split('_');
					for (int i = 0; i < parentObj.childCount; i++)
					{
						if (!parentObj.GetChild(i).name.Contains("s"))
						{
							var splitString2 = parentObj.GetChild(i).name.Split('_');
							if (splitString.Contains(splitString2[0]))
							{
								associatedObjects.Add(parentObj.GetChild(i).gameObject);
							}
						}
					}
				}
			}
			else
			{
				if (number.Contains("_"))
				{
					var splitString = number.Split('_');
					for (int i = 0; i < splitString.Length; i++)
					{
						associatedObjects.Add(parentObj.Find(splitString[i]).gameObject);
					}
				}
			}

			// Every highlight starts hidden.
			ToggleObject(false);
		}

		public void ToggleObject(bool isShow)
		{
			for (int i = 0; i < associatedObjects.Count; i++)
			{
				associatedObjects[i].gameObject.SetActive(isShow);
			}
		}
	}
}
