/*
 * Stores the ScreenParameters that ScreenLoader attaches to a spawned screen. GetScreenParameters
 * returns false when nothing, or null, was set.
 */
using UnityEngine;


namespace Rummy
{
    public class ScreenParameterHolder : MonoBehaviour
    {
        public ScreenParameters _screenParameters;

        public void SetParameters(ScreenParameters m_ScreenParameters)
        {
            _screenParameters = m_ScreenParameters;
        }

        public bool GetScreenParameters(out ScreenParameters m_parameters)
        {
            m_parameters = _screenParameters;
            return m_parameters != null;
        }
    }
}
