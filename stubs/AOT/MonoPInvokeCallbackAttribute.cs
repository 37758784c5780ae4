// Stand-in for the Unity engine's MonoPInvokeCallbackAttribute (AOT): marks a static method that
// native code calls back through a delegate of the given type.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
