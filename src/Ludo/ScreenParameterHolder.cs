/*
 * Keeps the parameters ScreenLoader passes to a spawned screen. The getter returns false when none
 * were set.
 */
using UnityEngine;

namespace Ludo
{
    public class ScreenParameterHolder : MonoBehaviour
    {
        ScreenParameters _screenParameters;

        public void SetScreenParameters(ScreenParameters m_screenParameters)
        {
            _screenParameters = m_screenParameters;
        }

        public bool GetScreenParameters(out ScreenParameters m_parameters)
        {
            m_parameters = _screenParameters;
            return m_parameters != null;
        }
    }
}
