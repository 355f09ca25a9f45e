// Part of the stand-in for the Unity engine: the transform of a UI element, a rectangle placed by its
// anchors in its parent's rectangle. The maths is Unity's; the anchored position is kept in
// localPosition, and nothing lays the rectangles out.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The pivot's position from its anchor reference point (between the anchors, placed as the pivot is).</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set
            {
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
            }
        }

        /// <summary>The lower left corner's offset from the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Scale(offset, Vector2.one - pivot);
            }
        }

        /// <summary>The upper right corner's offset from the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Scale(offset, pivot);
            }
        }

        /// <summary>The corners in local space: bottom left, top left, top right, bottom right.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Vector2 size = Size;
            Vector2 min = -Scale(pivot, size);
            fourCornersArray[0] = new Vector3(min.x, min.y, 0f);
            fourCornersArray[1] = new Vector3(min.x, min.y + size.y, 0f);
            fourCornersArray[2] = new Vector3(min.x + size.x, min.y + size.y, 0f);
            fourCornersArray[3] = new Vector3(min.x + size.x, min.y, 0f);
        }

        /// <summary>The width and height: sizeDelta plus the part of the parent's rectangle between the anchors.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 Size
        {
            get { return sizeDelta + (parent is RectTransform p ? Scale(anchorMax - anchorMin, p.Size) : Vector2.zero); }
        }

        /// <summary>Where the pivot sits, in the parent's local space, when anchoredPosition is zero.</summary>
        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Vector2 point = new Vector2(Mathf.LerpUnclamped(anchorMin.x, anchorMax.x, pivot.x), Mathf.LerpUnclamped(anchorMin.y, anchorMax.y, pivot.y));
            return Scale(point - p.pivot, p.Size);
        }

        private static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        internal override void CopyTo(Transform clone)
        {
            base.CopyTo(clone);
            var rect = (RectTransform)clone;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.pivot = pivot;
            rect.sizeDelta = sizeDelta;
        }
    }
}
