using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// The ticket claim screen of a casino table; while it is open the table takes no bets or keys.
    /// </summary>
    public class TicketClaimUiManager : MonoBehaviour
    {
        public static TicketClaimUiManager instance;

        [SerializeField] private GameObject _parentScreen;

        private void Awake()
        {
            instance = this;
        }

        public bool IsUiActive()
        {
            return _parentScreen != null && _parentScreen.activeInHierarchy;
        }
    }
}
