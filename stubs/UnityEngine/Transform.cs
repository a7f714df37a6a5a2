// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Transform (hierarchy; positions and scales as plain values).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Parent, ordered children and local values. World position and lossy scale follow from the parents' positions
	/// and scales; rotation is only kept (nothing here is rotated), so it plays no part in the sums.
	/// </summary>
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		private Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
		private Quaternion m_Rotation = Quaternion.identity;

		internal Transform(GameObject owner)
		{
			m_GameObject = owner;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent)) return;
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null) parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				Vector3 parentScale = (object)parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
				m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			EngineHost.ActiveChanged(m_GameObject, wasActive);
		}

		/// <summary>Re-parents without keeping world values or running callbacks (used while cloning).</summary>
		internal void Attach(Transform parent)
		{
			m_Parent = parent;
			parent.m_Children.Add(this);
		}

		internal void Detach()
		{
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = null;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>A child by name, or a path of child names separated by '/'; inactive children count.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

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

		public Quaternion localRotation
		{
			get { return m_Rotation; }
			set { m_Rotation = value; }
		}

		/// <summary>
		/// World rotation here is the same stored value as localRotation, unlike Unity, where
		/// rotation combines the parents' rotations with this one's.
		/// </summary>
		public Quaternion rotation
		{
			get { return m_Rotation; }
			set { m_Rotation = value; }
		}

		/// <summary>
		/// World position here is built only from the parents' positions and scales, while Unity
		/// also applies the parents' rotations, so the two agree only while nothing up the chain is
		/// rotated.
		/// </summary>
		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set
			{
				if ((object)m_Parent == null)
				{
					m_LocalPosition = value;
					return;
				}
				Vector3 origin = m_Parent.position;
				Vector3 scale = m_Parent.lossyScale;
				m_LocalPosition = new Vector3(Divide(value.x - origin.x, scale.x), Divide(value.y - origin.y, scale.y), Divide(value.z - origin.z, scale.z));
			}
		}

		/// <summary>
		/// Rotated parents play no part in this product, unlike Unity, where they can change
		/// lossyScale.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_Parent == null) return m_LocalScale;
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 origin = this.position;
			Vector3 scale = lossyScale;
			return new Vector3(origin.x + scale.x * position.x, origin.y + scale.y * position.y, origin.z + scale.z * position.z);
		}

		public void Translate(Vector3 translation)
		{
			Vector3 p = position;
			position = new Vector3(p.x + translation.x, p.y + translation.y, p.z + translation.z);
		}

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
