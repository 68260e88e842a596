/*
 * Holds a maintenance flag and its message. The empty constructor leaves the flag false and the
 * message null.
 */
using System;
using UnityEngine;

namespace CasinoGames
{
    [Serializable]
    public class SettingsData
    {
        public bool isAppUnderMaintenance;
        public string maintenanceModeDesc;

        public SettingsData(bool m_isMaintenanceModeActive, string m_MaintenanceDesc)
        {
            isAppUnderMaintenance = m_isMaintenanceModeActive;
            maintenanceModeDesc = m_MaintenanceDesc;
        }

        public SettingsData()
        {
        }
    }
}
