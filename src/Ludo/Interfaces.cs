/*
 * Declares two callbacks: one for a back-button press and one for a click named by a string.
 */
namespace Ludo
{

        #region INTERFACE
    public interface BackClickHandller
    {
        void OnClickedOnBackButton();
    }

    public interface ButtonClickHandller
    {
        void HandleClickEvent(string eventName);
    }

    #endregion
}
