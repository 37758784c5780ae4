// Stand-in for the maker's shared library UnityReferenceAttribute (global): marks a string field
// as the id of an entry of a config (the config's type, then the entry's type), for the editor.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class UnityReferenceAttribute : Attribute
{
	public UnityReferenceAttribute(Type configType, Type entryType)
	{
		this.ConfigType = configType;
		this.EntryType = entryType;
	}

	public Type ConfigType { get; private set; }
	public Type EntryType { get; private set; }
}
