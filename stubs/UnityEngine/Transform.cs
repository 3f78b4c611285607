// Stand-in for the Unity engine (headless): Transform and RectTransform. World = parent's rotation
// times local plus parent's position; there is no scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (!(parentTransform is null)) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void SetAsFirstSibling()
        {
            // A root transform is left in place here, while Unity moves it to the first place
            // among the scene's root objects.
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.rotation * localPosition + parentTransform.position; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        /// <summary>Puts another transform in this one's place in the hierarchy and on its object.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.gameObject = gameObject;
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.parentTransform = parentTransform;
            other.children = children;
            if (!(parentTransform is null)) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            foreach (Transform child in children) child.parentTransform = other;
            gameObject.components[0] = other;
        }

        internal Transform CopyDetached()
        {
            var copy = (Transform)MemberwiseCopy();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }

        internal void AttachTo(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; }

        /// <summary>Anchored at the parent's centre: the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
