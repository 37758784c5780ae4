namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A named tag that groups player buffs (buffs with the same tag replace or exclude each other).
	/// Two tags are equal when their ids are equal.
	/// </summary>
	public class Tag
	{
		public string id;
		/// <summary>
		/// Sprite path of the icon shown for buffs with this tag.
		/// </summary>
		public string icon;

		public override bool Equals(object obj)
		{
			Tag other = obj as Tag;
			return other != null && other.id == this.id;
		}

		public override int GetHashCode()
		{
			return this.id != null ? this.id.GetHashCode() : 0;
		}
	}
}
