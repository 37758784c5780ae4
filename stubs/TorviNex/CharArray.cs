// Stand-in for the maker's shared library CharArray (TorviNex): a reusable text buffer that the
// logger and the game's debug dumps write into.
using System.Globalization;
using System.Text;

namespace TorviNex
{
	public class CharArray
	{
		readonly StringBuilder builder = new StringBuilder();

		public int Length { get { return builder.Length; } }

		public CharArray Write(char c) { builder.Append(c); return this; }
		public CharArray Write(string s) { builder.Append(s); return this; }
		public CharArray Write(int i) { builder.Append(i.ToString(CultureInfo.InvariantCulture)); return this; }
		public CharArray Write(long l) { builder.Append(l.ToString(CultureInfo.InvariantCulture)); return this; }
		public CharArray Write(object o) { builder.Append(o is System.IFormattable ? ((System.IFormattable)o).ToString(null, CultureInfo.InvariantCulture) : (o == null ? "null" : o.ToString())); return this; }

		/// <summary>A float with the given decimals, zero-padded to minDigits whole digits.</summary>
		public CharArray Write(float f, int numDecimals, int minDigits)
		{
			string text = f.ToString("F" + numDecimals, CultureInfo.InvariantCulture);
			int whole = text.TrimStart('-').IndexOf('.');
			if (whole < 0) whole = text.TrimStart('-').Length;
			if (whole < minDigits) text = (f < 0 ? "-" : "") + new string('0', minDigits - whole) + text.TrimStart('-');
			builder.Append(text);
			return this;
		}

		public CharArray WriteRaw(float f, int numDecimals = 3) { return Write(f, numDecimals, 0); }
		public CharArray WriteRaw(int i, int minDigits) { builder.Append(i.ToString("D" + minDigits, CultureInfo.InvariantCulture)); return this; }

		public void Clear() { builder.Clear(); }
		public override string ToString() { return builder.ToString(); }
	}
}
