using com.torvinex.pangolin.config;

/// <summary>
/// Convenience interface for abstracting ResourceConfig/ResourcesCollection for reward generation. 
/// Resource templates still have a direct link to resource configs, but not through the interface. 
/// </summary>
public interface IResourceSource
{
    /// <summary>
    /// Returns the amount of one resource type, whichever source is behind it.
    /// </summary>
    int Get( ResourceType resourceType );
}
