// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and placement), written from what the game's code calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        [System.NonSerialized] private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub; Unity
        /// throws its own UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        private Matrix4x4 LocalToWorld
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.LocalToWorld * local;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This stub multiplies the parent's lossy scale by the local scale axis by axis and leaves
        /// rotation out; Unity also takes the rotations into account, so the two differ under a
        /// rotated parent with uneven scale.
        /// </summary>
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;

        // Setting it turns the transform the shortest way from world up to the given direction.
        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 TransformPoint(Vector3 point) => LocalToWorld.MultiplyPoint3x4(point);

        public Vector3 InverseTransformPoint(Vector3 point) => LocalToWorld.inverse.MultiplyPoint3x4(point);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }

            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            var scene = root.gameObject.OwnerScene;
            if (parentTransform == null)
            {
                scene?.Roots.Remove(gameObject);
                gameObject.OwnerScene = null;
            }

            Detach();
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                gameObject.OwnerScene = scene;
                scene?.Roots.Add(gameObject);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }

            EngineLoop.RefreshActivation(gameObject);
        }

        /// <summary>Takes the transform out of its parent's children without placing it anywhere.</summary>
        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal void CopyPlacementFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            parentTransform = other.parentTransform;
            children.AddRange(other.children);
            children.ForEach(c => c.parentTransform = this);
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            }
        }

        /// <summary>This transform and every transform below it, depth first in sibling order.</summary>
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var descendant in children.ToList().SelectMany(c => c.SelfAndDescendants()))
            {
                yield return descendant;
            }
        }

        /// <summary>A child by name, or a descendant by a path of names joined with '/'.</summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current?.children.FirstOrDefault(c => c.name == part);
            }

            return current;
        }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                if (t == other)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A transform with no parent gives 0 in this stub, whereas Unity gives its index among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform?.children.IndexOf(this) ?? 0;

        /// <summary>
        /// Only a transform with a parent is moved in this stub; Unity also moves a root object to
        /// the end of its scene's root objects.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }
    }

    /// <summary>A transform with a rectangle, placed against its parent's rectangle by anchors; its pivot is its centre.</summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        private Rect ParentRect => parent is RectTransform rectParent
            ? rectParent.rect
            : new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);

        public Rect rect
        {
            get
            {
                var parentRect = ParentRect;
                var size = sizeDelta + Vector2.Scale(parentRect.size, anchorMax - anchorMin);
                return new Rect(-0.5f * size.x, -0.5f * size.y, size.x, size.y);
            }
        }

        /// <summary>The point of the parent's rectangle that the anchors and the pivot refer to.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var parentRect = ParentRect;
                var anchor = anchorMin + (anchorMax - anchorMin) * 0.5f;
                return parentRect.min + Vector2.Scale(parentRect.size, anchor);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                var local = value + AnchorReference;
                localPosition = new Vector3(local.x, local.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z);
            set
            {
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
                anchoredPosition = value;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentSize = ParentRect.size;
            var delta = sizeDelta;
            if (axis == Axis.Horizontal)
            {
                delta.x = size - parentSize.x * (anchorMax.x - anchorMin.x);
            }
            else
            {
                delta.y = size - parentSize.y * (anchorMax.y - anchorMin.y);
            }

            sizeDelta = delta;
        }
    }
}
