// Stand-in for Unity's Transform (UnityEngine): the hierarchy (parent, children, Find) and position,
// rotation and scale. Rotation is kept as Euler angles and composed about z only (a 2D game).
// On a placeholder, Find of a missing child makes a placeholder child.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 localPos, localEuler, scale = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, euler = eulerAngles, lossy = lossyScale;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                scale = new Vector3(lossy.x / ps.x, lossy.y / ps.y, lossy.z / ps.z);
            }
            if (gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else Engine.Refresh(gameObject);
        }

        public Transform FindChild(string name) { return Find(name); }

        // A child by name, or a path of names joined by '/'.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.children.Find(c => c.name == part);
                if (next == null && t.gameObject.placeholder)
                {
                    var go = new GameObject(part) { placeholder = true, depth = t.gameObject.depth };
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 localEulerAngles { get { return Normalized(localEuler); } set { localEuler = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return Normalized(WorldEuler()); }
            set { localEuler = parentT == null ? value : value - parentT.WorldEuler(); }
        }

        /// <summary>
        /// lossyScale is internal here, while Unity's Transform exposes it publicly; here it is the
        /// product of the local scales up the parent chain, so a parent of scale 2 and a child of
        /// scale 3 give 6.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                if (parentT == null) return scale;
                Vector3 p = parentT.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public void Rotate(Vector3 eulers) { localEuler += eulers; }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        // Moves along the object's own axes.
        public void Translate(float x, float y, float z)
        {
            Vector3 d = RotateZ(new Vector3(x, y, z), WorldEuler().z);
            position += d;
        }

        internal void CopyLocal(Transform t)
        {
            localPos = t.localPos;
            localEuler = t.localEuler;
            scale = t.scale;
        }

        Vector3 WorldEuler()
        {
            if (parentT == null) return localEuler;
            return parentT.WorldEuler() + localEuler;
        }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are private here but public in Unity; here they
        /// apply only the summed z angle and the lossy scale, so a parent at (1,0) turned 90° maps
        /// local (1,0) to world (1,1).
        /// </summary>
        Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 r = RotateZ(new Vector3(local.x * s.x, local.y * s.y, local.z * s.z), WorldEuler().z);
            return position + r;
        }

        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 r = RotateZ(world - position, -WorldEuler().z);
            return new Vector3(r.x / s.x, r.y / s.y, r.z / s.z);
        }

        static Vector3 RotateZ(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        static float Angle(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
        static Vector3 Normalized(Vector3 e) { return new Vector3(Angle(e.x), Angle(e.y), Angle(e.z)); }
    }
}
