/*
 * Fills a scroll list with one text label per room value after clearing the labels already there,
 * then has the ScrollManager base scroll to the given centre index. RoomScrollProperties supplies
 * the label prefab along with colours and scales for the centre item and the other items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Rummy
{
    public class RoomValueScroller : ScrollManager
    {
        private RoomScrollProperties _roomScrollProperties;        

        void Start()
        {

        }

        public void SetValues(List<float> listValues, RoomScrollProperties m_roomScrollProperties, int centerIndex)
        {
            Debug.Log("1 spawning values " + JsonUtility.ParseIntoString(listValues) + "centerIndex = " + centerIndex);
            _roomScrollProperties = m_roomScrollProperties;            
            UtilityScript.DestroyAllChild(GetContainer(), 0);
            for (int i = 0; i < listValues.Count; i++)
            {
                Text roomValuePrefab_temp = Instantiate(_roomScrollProperties.roomValuePrefab, GetContainer()).GetComponent<Text>();
                // Each value is shown in float's default string form, e.g. 10 as 10 and 2.5 as
                // 2.5.
                roomValuePrefab_temp.text = listValues[i] + "";
            }

            MoveToSpecificIndex(centerIndex);
        }
    }
    [System.Serializable]
    public class RoomScrollProperties
    {
        public Color centerTextColor, otherTextColor;
        public Vector3 centerTextScale, otherTextScale;
        public GameObject roomValuePrefab;
    }
}
