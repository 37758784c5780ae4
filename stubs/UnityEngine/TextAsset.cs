// Stand-in for the Unity engine's TextAsset (UnityEngine): a text or binary file among the game's
// resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		/// <summary>The file's bytes read as UTF-8 text.</summary>
		public string text { get { return Encoding.UTF8.GetString(data); } }

		public byte[] bytes { get { return (byte[])data.Clone(); } }

		public override string ToString() { return text; }
	}
}
