/*
 * Resizes its RectTransform to fit its children in a single vertical or horizontal line, then
 * positions each child along that line. Every child is assumed to have the size of the first one.
 * Spacing goes between children, and padding is added to the final size.
 */
using System;
using UnityEngine;

namespace Rummy
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentFitter : MonoBehaviour
    {
        [SerializeField] private LayoutType layoutType;
        [SerializeField] private float spacing;
        [SerializeField] private bool isMaintainOriginalSize;
        [SerializeField] private Vector2 padding;

        /// <summary>
        /// Captured in Start and read by AdjustContents, so before Start it is Vector2.zero.
        /// </summary>
        Vector2 originalSize;
        private Canvas _canvas;
        void Start()
        {
            _canvas = FindObjectOfType<Canvas>();
            originalSize = GetComponent<RectTransform>().sizeDelta;
        }
        /// <summary>
        /// This method is used to re adjust the contents of the scroll rect
        /// so that all components will adjust 
        /// </summary>
        public void AdjustContents()
        {
            int newChildCount = transform.childCount;
            if (newChildCount > 0)
            {
                Vector2 childSize = transform.GetChild(0).GetComponent<RectTransform>().GetSize();
                RectTransform parentRt = GetComponent<RectTransform>();
                Vector2 parentSize = parentRt.GetSize();
                Vector2 localSpawnPos = Vector2.zero;
                if (layoutType == LayoutType.Vertical)
                {
                    // Example: three children 100 high with spacing 10 give 110*3-10 = 320, with
                    // no trailing gap.
                    parentSize.y = (childSize.y+spacing) * newChildCount - spacing;
                }
                else if (layoutType == LayoutType.Horizontal) {
                    parentSize.x = (childSize.x+spacing)*newChildCount - spacing;
                }
                // In this mode the rect only grows. It is resized only when the content length
                // exceeds the recorded original length; otherwise it keeps its current size.
                if (isMaintainOriginalSize)
                {
                    if (layoutType == LayoutType.Vertical)
                    {
                        if (originalSize.y < parentSize.y)
                        {
                            parentRt.sizeDelta = parentSize + padding;
                        }
                    }
                    else
                    {
                        if (originalSize.x < parentSize.x)
                        {
                            parentRt.sizeDelta = parentSize + padding;
                        }
                    }
                }
                else
                {
                    // The cross axis is pinned to the original size, so only the layout axis
                    // follows the content.
                    if (layoutType == LayoutType.Vertical)
                        parentSize.x = originalSize.x;
                    else
                        parentSize.y = originalSize.y;
                    parentRt.sizeDelta = parentSize + padding;
                }
                // Positions are computed from the size actually applied, padding included.
                parentSize = parentRt.sizeDelta;
                if (layoutType == LayoutType.Vertical)
                {
                    // Continuing the example with padding.y 20: height is 340 and start y =
                    // 170-50-10 = 110. Children land at 110, 0 and -110, leaving 10 above the
                    // first child and 10 below the last.
                    localSpawnPos.y = (parentSize.y / 2)- childSize.y / 2 - padding.y / 2;
                }
                else if (layoutType == LayoutType.Horizontal) {
                    // The horizontal start has no padding term, so the first child sits flush with
                    // the left edge.
                    localSpawnPos.x = -(parentSize.x / 2) + childSize.x / 2;
                }

                AdjustChilds(localSpawnPos, childSize);
            }

        }

        private void AdjustChilds(Vector2 localSpawnPos, Vector2 childSize)
        {
            var tempChildCount = transform.childCount;
            Vector2 offset = Vector2.zero;
            if (layoutType == LayoutType.Vertical)
            {
                // Vertical steps go downward (negative y) by child height plus spacing; horizontal
                // steps go right by child width plus spacing.
                offset.y = spacing * -1;
                offset.y += childSize.y * -1;
            }
            else {
                offset.x =spacing+ childSize.x ;
            }

            for (int i = 0; i < tempChildCount; i++)
            {
                transform.GetChild(i).localPosition = localSpawnPos;
                localSpawnPos += offset;
            }
        }

        [Serializable]
        public enum LayoutType
        {
            Vertical, Horizontal
        }
    }
}
