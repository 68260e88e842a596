/*
 * Arranges the parent's children in a grid of ten per row, aligned so the tenth column sits at the
 * top-right reference. Start caches the children and the reference position, so ChangePos must run
 * after it.
 */
using UnityEngine;

public class GridLayoutScript : MonoBehaviour
{
    private readonly Vector3 DEFAULT_SPACING = new Vector3(17.8f, 24, 0);

    public RectTransform parentTransform;
    public RectTransform topRightTransform;
    private RectTransform[] childTransform;
    private Vector3 DEFAULT_SIZE = new Vector3(100, 37, 0);
    private Vector3 initialPos;

    public float factor;

    private void Start()
    {
        childTransform = new RectTransform[parentTransform.childCount];

        for (var i = 0; i < childTransform.Length; i++)
            childTransform[i] = parentTransform.GetChild(i).GetComponent<RectTransform>();

        // Start needs at least one child. The first child's size is the baseline for the centring
        // offset in ChangePos.
        DEFAULT_SIZE = childTransform[0].sizeDelta;
        initialPos = topRightTransform.position;
    }

    public Vector3 GetDefaultSize()
    {
        return DEFAULT_SIZE;
    }

    public void ChangePos(Vector3 size)
    {
        var spacing = DEFAULT_SPACING;
        spacing.x += size.x;
        spacing.y += size.y;

        var pos = initialPos;
        pos.x = initialPos.x + spacing.x * -9;
        // Starts one row above the reference because the first loop pass moves down a row before
        // placing child 0.
        pos.y = initialPos.y + spacing.y;

        var changefactor = (size.x - DEFAULT_SIZE.x) * -0.5f;

        for (var i = 0; i < childTransform.Length; i++)
        {
            // Each tenth child starts a new row. With size.x at the default of 100, spacing.x is
            // 117.8, so columns run from initialPos.x - 1060.2 to initialPos.x.
            if (i % 10 == 0)
            {
                pos.y += spacing.y * -1;
                pos.x = initialPos.x + changefactor + -(spacing.x * 9);
            }

            childTransform[i].sizeDelta = size;
            childTransform[i].position = pos;
            pos.x += spacing.x;
        }
    }
}
