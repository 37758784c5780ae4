// Stand-in for the Unity engine's SerializeField (UnityEngine): marks a field that the engine serializes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
