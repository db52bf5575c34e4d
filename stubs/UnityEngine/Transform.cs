// Stand-in for the Unity engine: Transform and RectTransform (2-D positions, the hierarchy, lookups by name).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		[SerializeField]
		private Vector3 m_LocalPosition;
		[SerializeField]
		private Vector3 m_LocalScale = Vector3.one;
		[SerializeField]
		private Vector3 m_LocalEulerAngles;

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalEulerAngles; }
			set { m_LocalEulerAngles = value; }
		}

		/// <summary>World position: the local positions added up the hierarchy (scale and rotation are not applied).</summary>
		public Vector3 position
		{
			get { return _parent == null ? m_LocalPosition : _parent.position + m_LocalPosition; }
			set { m_LocalPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			else
			{
				EngineLoop.roots.Remove(gameObject);
			}
			_parent = parent;
			if (parent != null)
			{
				parent._children.Add(this);
			}
			else if (!gameObject._asset)
			{
				EngineLoop.roots.Add(gameObject);
			}
			if (worldPositionStays)
			{
				position = world;
			}
			bool isActive = gameObject.activeInHierarchy;
			if (isActive && !wasActive)
			{
				EngineLoop.Activate(gameObject);
			}
			else if (wasActive && !isActive)
			{
				EngineLoop.Deactivate(gameObject);
			}
		}

		public Transform Find(string n)
		{
			// Only direct children whose name equals the whole string match, whereas Unity's Find
			// also follows a path such as "a/b".
			foreach (Transform child in _children)
			{
				if (child.name == n && !child._gameObject._destroyed)
				{
					return child;
				}
			}
			if (_gameObject._placeholder && !_gameObject._destroyed)
			{
				return EngineLoop.CreatePlaceholder(n, this).transform;
			}
			return null;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public void SetAsLastSibling()
		{
			if (_parent != null)
			{
				_parent._children.Remove(this);
				_parent._children.Add(this);
			}
		}

		public void Translate(Vector3 translation)
		{
			// Unity moves along the object's own rotated axes by default, but this adds the vector
			// to the local position unrotated.
			m_LocalPosition += translation;
		}

		public void Rotate(Vector3 eulers)
		{
			// Adds the angles to the stored Euler angles, whereas Unity composes the turn as a
			// quaternion, so results differ when more than one axis turns.
			m_LocalEulerAngles += eulers;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(_children).GetEnumerator();
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField]
		private Vector2 m_SizeDelta = new Vector2(100, 100);
		[SerializeField]
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		/// <summary>The anchors are not modelled: the anchored position is the local position.</summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public Rect rect
		{
			get { return new Rect(new Vector2(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y), m_SizeDelta); }
		}
	}
}
