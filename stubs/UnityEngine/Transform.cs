// Stands in for the Unity engine: UnityEngine.Transform, the hierarchy with local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero, m_localScale = Vector3.one;
		internal Quaternion m_localRotation = Quaternion.identity;

		internal Transform()
		{
		}

		static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { m_localRotation = m_parent != null ? Inverse(m_parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// The plain product of the local scales up the chain, with rotation ignored; Unity's
			// lossyScale also takes in the skew of a rotated child under a non-uniformly scaled
			// parent, so the two can differ there.
			get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent != null ? m_parent.TransformPoint(p) : p;
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null)
				p = m_parent.InverseTransformPoint(p);
			return Div(Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		static Matrix4x4 Affine(Vector3 o, Vector3 x, Vector3 y, Vector3 z)
		{
			Matrix4x4 m = Matrix4x4.identity;
			m.m00 = x.x - o.x; m.m10 = x.y - o.y; m.m20 = x.z - o.z;
			m.m01 = y.x - o.x; m.m11 = y.y - o.y; m.m21 = y.z - o.z;
			m.m02 = z.x - o.x; m.m12 = z.y - o.y; m.m22 = z.z - o.z;
			m.m03 = o.x; m.m13 = o.y; m.m23 = o.z;
			return m;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Affine(TransformPoint(Vector3.zero), TransformPoint(Vector3.right), TransformPoint(Vector3.up), TransformPoint(Vector3.forward)); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return Affine(InverseTransformPoint(Vector3.zero), InverseTransformPoint(Vector3.right), InverseTransformPoint(Vector3.up), InverseTransformPoint(Vector3.forward)); }
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation(d);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return m_parent != null ? m_parent.root : this; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_parent)
				return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = m_go.activeInHierarchy;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				m_localScale = parent != null ? Div(s, parent.lossyScale) : s;
			}
			if (was != m_go.activeInHierarchy)
				PlayerLoop.ActiveChanged(m_go, !was);
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public void SetSiblingIndex(int index)
		{
			if (m_parent == null)
				return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Max(0, Math.Min(index, m_parent.m_children.Count)), this);
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		// A path 'a/b/c' below this; on a placeholder the missing objects are made.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string seg in name.Split('/'))
			{
				if (seg.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in cur.m_children)
				{
					if (c.m_go.m_name == seg && !c.m_destroyed)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					if (!cur.m_go.m_placeholder || cur.m_destroyed)
						return null;
					GameObject go = new GameObject(seg, cur.m_go.m_asset);
					go.m_placeholder = true;
					go.layer = cur.m_go.layer;
					if (cur is RectTransform)
						RectTransform.Convert(go);
					go.m_transform.SetParent(cur, false);
					next = go.m_transform;
				}
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}
	}
}
