// Stands in for the Unity engine: transforms (every object's is a RectTransform); world position = parent's + local, plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Vector3 eulerAngles
		{
			// Parent and local angles add component by component here, where Unity composes the
			// rotations, and the two only agree when every turn is about z alone.
			get { return parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
		}

		// The red axis, turned about z only (the UI is flat).
		public Vector3 right
		{
			get
			{
				float a = eulerAngles.z * Mathf.Deg2Rad;
				return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
			}
			set
			{
				Vector3 e = eulerAngles;
				e.z = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg;
				eulerAngles = e;
			}
		}

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this); else EngineHost.roots.Remove(gameObject);
			parentT = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (!gameObject.isAsset && !destroyed) EngineHost.roots.Add(gameObject);
			if (worldPositionStays) position = world;
			gameObject.Wake();
		}

		public void SetAsFirstSibling() { MoveInSiblings(true); }
		public void SetAsLastSibling() { MoveInSiblings(false); }
		void MoveInSiblings(bool first)
		{
			if (parentT != null)
			{
				parentT.children.Remove(this);
				parentT.children.Insert(first ? 0 : parentT.children.Count, this);
			}
			else if (EngineHost.roots.Remove(gameObject))
			{
				EngineHost.roots.Insert(first ? 0 : EngineHost.roots.Count, gameObject);
			}
		}

		// A child path that is absent is made on the spot (no prefabs are shipped).
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.Find(c => c.name == part);
				if (next == null)
				{
					next = new GameObject(part, false).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		// Plainly the local position's x and y.
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}
	}
}
