/*
 * Shows a message on the socket screen: on start, if a ScreenParameterHolder supplies parameters
 * with a non-empty object list, the first object is cast to a string and shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class SocketMessageScript : MonoBehaviour
    {
        [SerializeField] private Text text;
        private void Start()
        {
            if(TryGetComponent(out ScreenParameterHolder screenParameterHolder) && screenParameterHolder.GetScreenParameters(out var screenParameters))
            {
                if (screenParameters.objectList == null || screenParameters.objectList.Length == 0)
                    return;

                text.text = (string)screenParameters.objectList[0];
            }
        }
    }
}
