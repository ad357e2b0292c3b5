// Stand-in for the Unity engine, not the engine: Transform and RectTransform. Anchors are taken
// to sit on the parent's pivot, so anchoredPosition is the x,y of localPosition, world positions
// add up the localPositions (no rotation or scale), and world scales multiply the localScales.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale { get; set; } = Vector3.one;

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// With worldPositionStays the world position and scale are kept, so the local ones change.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 position = worldPosition;
            Vector3 scale = lossyScale;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localPosition = parent == null ? position : position - parent.worldPosition;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            gameObject.SendActivation();
        }

        /// <summary>
        /// A name among the direct children, or a path such as "a/b" walked one level a part.
        /// </summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (var part in name.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        internal Vector3 worldPosition
        {
            get { return parent == null ? localPosition : parent.worldPosition + localPosition; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(parentScale.x * localScale.x, parentScale.y * localScale.y, parentScale.z * localScale.z);
            }
        }

        internal void TakePlaceOf(Transform old)
        {
            parent = old.parent;
            localScale = old.localScale;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = this;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            set { localPosition = value; }
        }

        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin
        {
            set { }
        }

        public Vector2 anchorMax
        {
            set { }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>
        /// Bottom left, top left, top right, bottom right.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            Vector3 origin = worldPosition;
            fourCornersArray[0] = origin + new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = origin + new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = origin + new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = origin + new Vector3(r.xMax, r.yMin, 0);
        }
    }
}
