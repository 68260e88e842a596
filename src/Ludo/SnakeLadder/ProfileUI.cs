using UnityEngine;

namespace Ludo.SnakeLadder
{
    // A seat's profile panel on the Snake & Ladder board.
    public class ProfileUI : MonoBehaviour
    {
    }
}
