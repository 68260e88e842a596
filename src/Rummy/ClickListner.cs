/*
 * Base receiver that ButtonScript forwards clicks to; derived classes override the response.
 */
using UnityEngine;

namespace Rummy
{
    public class ClickListner : MonoBehaviour
    {
        public virtual void OnClickOnButton(ClickEvents eventType)
        {

        }
    } 
}
