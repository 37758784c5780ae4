// Stand-in for the Unity engine's Transform (UnityEngine): an object's position, rotation and
// scale, and its place in the hierarchy of parents and children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		/// <summary>The position in world space.</summary>
		public Vector3 position
		{
			get { return (object)parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		/// <summary>The rotation in world space.</summary>
		public Quaternion rotation
		{
			get { return (object)parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>The scale in world space, rotations aside.</summary>
		internal Vector3 lossyScale
		{
			get { return (object)parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
				return (object)parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		/// <summary>A point from this transform's space to world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			return localToWorldMatrix.MultiplyPoint(point);
		}

		/// <summary>A point from world space to this transform's space.</summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (object)parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		static float Divide(float value, float by)
		{
			return by != 0f ? value / by : 0f;
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotationValue = localRotationValue * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		/// <summary>The topmost parent, or this transform when it has none.</summary>
		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentTransform != null)
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Moves the transform under the parent (or to the root for null), last among its
		/// children; with worldPositionStays it keeps its world position, rotation and scale.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == this)
			{
				throw new ArgumentException("A transform cannot be its own parent.");
			}
			for (Transform t = parent; (object)t != null; t = t.parentTransform)
			{
				if ((object)t == this)
				{
					throw new ArgumentException("A transform cannot be the parent of its own parent.");
				}
			}
			bool wasActive = gameObject != null && gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = parent;
			if ((object)parent != null)
			{
				parent.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = (object)parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (gameObject != null)
			{
				EngineRuntime.ActivityChanged(gameObject, wasActive);
			}
		}

		/// <summary>Takes the transform out of its parent's children, sending nothing (its object
		/// is being destroyed).</summary>
		internal void Detach()
		{
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform = null;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetAsLastSibling()
		{
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform.children.Add(this);
			}
		}

		/// <summary>The descendant at the path of child names ("a/b"), or null.</summary>
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		/// <summary>Gives this transform's values and place in the hierarchy to its replacement
		/// (a RectTransform taking the place of a plain Transform).</summary>
		internal void HandOver(Transform replacement)
		{
			replacement.localPositionValue = localPositionValue;
			replacement.localRotationValue = localRotationValue;
			replacement.localScaleValue = localScaleValue;
			replacement.children = children;
			foreach (Transform child in children)
			{
				child.parentTransform = replacement;
			}
			children = new List<Transform>();
			replacement.parentTransform = parentTransform;
			if ((object)parentTransform != null)
			{
				int index = parentTransform.children.IndexOf(this);
				parentTransform.children[index] = replacement;
				parentTransform = null;
			}
		}
	}
}
