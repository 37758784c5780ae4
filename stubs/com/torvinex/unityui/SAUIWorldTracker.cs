// Stand-in for the maker's UI framework's SAUIWorldTracker (com.torvinex.unityui): a UI element
// that follows a point in the world, given by a transform or set directly; when the transform
// is lost it keeps the world point and calls OnTrackingTransformLost. Rendering shows nothing
// here, so the element keeps the world point without being placed on a screen.
using UnityEngine;

namespace com.torvinex.unityui
{
	public class SAUIWorldTracker : MonoBehaviour
	{
		Transform trackingTransform;
		bool tracking;

		/// <summary>The transform followed; null when none.</summary>
		public Transform TrackingTransform
		{
			get { return this.trackingTransform; }
			set
			{
				this.trackingTransform = value;
				if (value)
				{
					this.tracking = true;
				}
			}
		}

		/// <summary>The world point followed.</summary>
		public Vector3 TrackingWorldPosition { get; set; }

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
			UpdateTracking();
		}

		protected virtual void LateUpdate()
		{
			UpdateTracking();
		}

		/// <summary>
		/// Takes the followed transform's position; once a followed transform is gone (destroyed
		/// or set to null) it calls OnTrackingTransformLost, once.
		/// </summary>
		public virtual void UpdateTracking()
		{
			if (this.trackingTransform)
			{
				TrackingWorldPosition = this.trackingTransform.position;
			}
			else if (this.tracking)
			{
				this.tracking = false;
				OnTrackingTransformLost();
			}
		}

		/// <summary>Called when the followed transform is gone.</summary>
		protected virtual void OnTrackingTransformLost()
		{
		}
	}
}
