/*
 * LEFT to BOTTOM are 0 to 3; HIDE, SCALE and FADE are 4 to 6.
 */
namespace TeenPatti
{
        public enum AnimationDirection
        {
            LEFT,
            RIGHT,
            TOP,
            BOTTOM,
            HIDE,
            SCALE,
            FADE
        }
}
