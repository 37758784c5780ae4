// Stand-in for the maker's UI framework's UISymbolField attribute (com.torvinex.unityui): marks
// a field that a UI symbol exposes for editing.
using System;

namespace com.torvinex.unityui
{
	[AttributeUsage(AttributeTargets.Field)]
	public class UISymbolFieldAttribute : Attribute
	{
	}
}
