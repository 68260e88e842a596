// Stand-in for Unity's UI layout and canvas helpers (GridLayoutGroup, CanvasScaler, GraphicRaycaster): they hold
// their settings; no layout is computed and no raycast is made (the host delivers clicks itself).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] private int m_ConstraintCount = 2;

        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = System.Math.Max(1, value); }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_MatchWidthOrHeight;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }

    // Its `enabled` flag is what the screens switch to block clicks during animations.
    public class GraphicRaycaster : UIBehaviour { }
}
