/*
 * Rebuilds the bet history list each time the object is enabled: it shows the screen, clears the
 * container, reads the local bet list from HistoryUiManager, and creates one history element per
 * entry. CloseScreen only hides the screen object, and the list is built again on the next
 * OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CasinoGames
{
    public class HistoryScript : MonoBehaviour
    {
        #region SerializableVariables

        [SerializeField] private ChildData _childData;
        #endregion
        #region Serialize_Class

        [System.Serializable]
        public class ChildData
        {
            public GameObject screenObject;
            public GameObject historyElement;
            public Transform historyContainer;

            public void ToggleScreen(bool isShow)
            {
                CommonUtility.Toggle(screenObject, isShow);
            }
        }
        #endregion
        #region UnityMethods

        private void OnEnable()
        {
            _childData.ToggleScreen(true);
            ShowHistory();
        }
        #endregion
        #region PublicMethods

        public void CloseScreen()
        {
            _childData.ToggleScreen(false);
        }
        #endregion
        #region PrivateMethods

        private void ShowHistory()
        {
            // Clearing first keeps rows from an earlier opening from piling up with the new ones.
            CommonUtility.DeleteAllChild(_childData.historyContainer);
            List<LocalBetHistoryData> localBetList = HistoryUiManager.instance.GetLocalBetList();
            for (int i = 0; i < localBetList.Count; i++)
            {
                GameObject itemObject = Instantiate(_childData.historyElement, _childData.historyContainer);
                // i + 1 gives a 1-based row number, so the third entry in the list is shown as 3.
                localBetList[i].UpdateUI(itemObject, i + 1, true);
            }
        }
        #endregion

    }
}
