// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy with plain positions, rotations and
// scales (no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;
        public bool hasChanged { get; set; }

        public Transform parent { get { return parentField; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            AttachTo(p);
            // Only the world position is restored; Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays) position = world;
            EngineLoop.ActivationChanged(gameObject, was);
        }
        internal void AttachTo(Transform p)
        {
            if (parentField != null) parentField.children.Remove(this);
            else EngineLoop.RemoveRoot(gameObject);
            parentField = p;
            if (p != null) p.children.Add(this);
            else EngineLoop.AddRoot(gameObject);
        }
        internal void DetachForDestroy()
        {
            if (parentField != null) parentField.children.Remove(this);
            else EngineLoop.RemoveRoot(gameObject);
        }
        public void DetachChildren() { foreach (Transform c in children.ToList()) c.SetParent(null); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }
        /// <summary>
        /// A root object gives 0 here, and SetSiblingIndex leaves roots alone, while Unity orders
        /// root objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Math.Max(0, Math.Min(index, parentField.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = part == ".." ? t.parentField : t?.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; hasChanged = true; } }
        /// <summary>
        /// Only localPosition sets hasChanged in this stub; in Unity, changing rotation or scale
        /// sets it too.
        /// </summary>
        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
        public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); } }
        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        /// <summary>
        /// Moves along the parent's axes, whereas Unity's Translate without a Space argument moves
        /// along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 t) { localPosition += t; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler) { localRotationField = localRotationField * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotationField = localRotationField * Quaternion.AngleAxis(angle, axis); }
        public void Rotate(Vector3 euler, Space space) { if (space == Space.World) rotation = Quaternion.Euler(euler) * rotation; else Rotate(euler); }
        /// <summary>
        /// Both LookAt overloads do nothing here; in Unity they turn the transform so its forward
        /// axis points at the target.
        /// </summary>
        public void LookAt(Transform target) { }
        public void LookAt(Vector3 target) { }
    }

    public enum Space { World = 0, Self = 1 }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are plain stored values here; in Unity they are tied to
        /// anchoredPosition and sizeDelta.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public enum Axis { Horizontal = 0, Vertical = 1 }
    }
}
