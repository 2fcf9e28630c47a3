// Stand-in for the Unity engine (Transform and RectTransform: a plain 2D layout, position = parent's position + local).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentT;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Moves the object (and its children) under the parent, into the parent's scene.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var world = position;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = parent;
			if (parent != null) {
				parent.children.Add(this);
				foreach (var go in gameObject.Tree())
					go.scene = parent.gameObject.scene;
			}
			if (worldPositionStays)
				position = world;
			gameObject.SyncTree();
		}

		/// <summary>
		/// Finds a descendant by a "a/b" path of names, inactive ones included.
		/// </summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/')) {
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}
	}
}
