// Stand-in for the maker's UI framework's UISymbolProperty attribute (com.torvinex.unityui):
// marks a property that a UI symbol exposes for editing.
using System;

namespace com.torvinex.unityui
{
	[AttributeUsage(AttributeTargets.Property)]
	public class UISymbolPropertyAttribute : Attribute
	{
	}
}
