/*
 * Stand-in for the Unity engine: Transform and RectTransform with the full parent chain (local and
 * world position, rotation, scale, euler angles), sibling order, Find by path and the matrices.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each transform keeps its local position, rotation and scale and derives world values by
    /// walking up the parent chain. Points go through composed TRS matrices and rotations are
    /// multiplied. SetParent keeps the world pose when asked and moves the child into the parent's
    /// scene through Scenes.SetScene. When the change flips whether the object is active in the
    /// hierarchy, it calls Engine.Activate or Engine.Deactivate. RectTransform adds anchors, pivot
    /// and sizeDelta, from which rect is derived.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentValue;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPositionValue;
        [NonSerialized] Quaternion localRotationValue = Quaternion.identity;
        [NonSerialized] Vector3 localScaleValue = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
                return parentValue == null ? local : parentValue.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.localToWorldMatrix.MultiplyPoint3x4(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentValue == null ? Vector3.one : parentValue.lossyScale;
                return Vector3.Scale(s, localScaleValue);
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && p.gameObject.sceneHandle != gameObject.sceneHandle) Scenes.SetScene(gameObject, p.gameObject.sceneHandle);
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) Engine.Activate(gameObject);
            else if (wasActive && !isActive) Engine.Deactivate(gameObject);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        internal void Detach()
        {
            parentValue?.children.Remove(this);
            parentValue = null;
        }

        internal void CopyHierarchyFrom(Transform old)
        {
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            children = old.children;
            foreach (Transform c in children) c.parentValue = this;
            localPositionValue = old.localPositionValue;
            localRotationValue = old.localRotationValue;
            localScaleValue = old.localScaleValue;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current.children) if (c.gameObject.name == part && !c.gameObject.destroyed) { next = c; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }
        public Transform FindChild(string path) { return Find(path); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }

        /// <summary>
        /// A root gives 0 here, and SetSiblingIndex leaves it in place. Unity instead orders root
        /// objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// These are plain fields here. In Unity they are derived from anchors, pivot, sizeDelta
        /// and anchoredPosition, and setting them moves the rect's edges.
        /// </summary>
        public Vector2 offsetMin, offsetMax;

        /// <summary>
        /// This is the local x and y whatever the anchors. Unity measures it from the anchor
        /// reference point, so the two match only when that point falls on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        /// <summary>The size of the parent's rect where the anchors are apart, plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * parentSize.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * parentSize.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
