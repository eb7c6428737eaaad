// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy and TRS maths.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		internal Transform() { }

		internal virtual void CopyValues(Transform from)
		{
			localPosition = from.localPosition; localRotation = from.localRotation; localScale = from.localScale;
		}
		internal void TakeOver(Transform old)
		{
			CopyValues(old);
			_parent = old._parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (var c in children) c._parent = this;
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		/// <summary>
		/// No check stops a transform from becoming a child of itself or of its own descendant,
		/// whereas Unity refuses such a parent.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			// Only a change in activeInHierarchy triggers any message here, whereas Unity also
			// sends OnTransformParentChanged when the parent changes.
			if (!gameObject.isAsset && was != gameObject.activeInHierarchy) StandIn.RefreshTree(gameObject);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public int GetSiblingIndex() { return _parent == null ? StandIn.SceneObjects.Where(g => g.transform._parent == null).ToList().IndexOf(gameObject) : _parent.children.IndexOf(this); }
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return t;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		internal RectTransform() { }
		internal override void CopyValues(Transform from)
		{
			base.CopyValues(from);
			if (from is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; sizeDelta = r.sizeDelta; }
		}
	}
}
