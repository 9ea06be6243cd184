// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find by name or path) and the
// position, rotation and scale of a GameObject, local and world.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		// hierarchy
		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			var before = Engine.ActiveStates(gameObject);
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActiveChanged(before);
		}
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>
		/// Unlike Unity, whose Find only returns null for a missing child, this stub creates the
		/// missing child when the parent is a placeholder GameObject. It makes a new placeholder
		/// child for each missing path part, so a lookup like "A/B" under a placeholder always
		/// succeeds.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.name == part && !c.destroyed) { found = c; break; }
				if (found == null && t.gameObject.placeholder)
				{
					var child = new GameObject(part, t.gameObject.inScene);
					child.placeholder = true;
					child.transform.SetParent(t, false);
					found = child.transform;
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		// local values
		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		// world values
		public Vector3 position
		{
			get { return parentT == null ? _localPosition : parentT.TransformPoint(_localPosition); }
			set { _localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? _localRotation : parentT.rotation * _localRotation; }
			set { _localRotation = parentT == null ? value : Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This multiplies the parents' scales axis by axis and ignores their rotation. Unity
		/// derives lossyScale from the world matrix, so the two can differ under a rotated parent
		/// with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if (parentT == null) return _localScale;
				Vector3 p = parentT.lossyScale;
				return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
			}
		}
		public Vector3 forward { get { return Rotate(rotation, Vector3.forward); } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return Rotate(rotation, Vector3.right); } }
		public Vector3 up { get { return Rotate(rotation, Vector3.up); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = Rotate(_localRotation, new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z));
			v = new Vector3(v.x + _localPosition.x, v.y + _localPosition.y, v.z + _localPosition.z);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Rotate(Inverse(_localRotation), new Vector3(l.x - _localPosition.x, l.y - _localPosition.y, l.z - _localPosition.z));
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return Rotate(rotation, d); }

		public void Rotate(Vector3 eulerAngles) { _localRotation = _localRotation * Quaternion.Euler(eulerAngles); }
		public void Translate(Vector3 translation)
		{
			Vector3 d = TransformDirection(translation), p = position;
			position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
			float dx = q.y * cz - q.z * cy, dy = q.z * cx - q.x * cz, dz = q.x * cy - q.y * cx;
			return new Vector3(v.x + 2f * (q.w * cx + dx), v.y + 2f * (q.w * cy + dy), v.z + 2f * (q.w * cz + dz));
		}
	}
}
