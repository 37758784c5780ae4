// Stand-in for the maker's UI framework's SymbolVariable attribute (com.torvinex.unityui): marks
// a field that each use of a UI symbol may set on its own.
using System;

namespace com.torvinex.unityui
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SymbolVariableAttribute : Attribute
	{
	}
}
