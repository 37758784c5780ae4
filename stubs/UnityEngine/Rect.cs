// Stand-in for the Unity engine's Rect (UnityEngine): a 2D rectangle by position and size.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		float xPos;
		float yPos;
		float rectWidth;
		float rectHeight;

		public Rect(float x, float y, float width, float height)
		{
			this.xPos = x;
			this.yPos = y;
			this.rectWidth = width;
			this.rectHeight = height;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public float x { get { return xPos; } set { xPos = value; } }
		public float y { get { return yPos; } set { yPos = value; } }
		public float width { get { return rectWidth; } set { rectWidth = value; } }
		public float height { get { return rectHeight; } set { rectHeight = value; } }

		/// <summary>The centre; setting it moves the rectangle and keeps its size.</summary>
		public Vector2 center
		{
			get { return new Vector2(xPos + rectWidth / 2f, yPos + rectHeight / 2f); }
			set { xPos = value.x - rectWidth / 2f; yPos = value.y - rectHeight / 2f; }
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", xPos, yPos, rectWidth, rectHeight);
		}
	}
}
