using com.torvinex.pangolin.config;

/// <summary>
/// Convenience interface for models so loader views can be passed in without all this class 
/// casting
/// </summary>
public interface IPoolableModel : IIdentifiable
{
    /// <summary>
    /// Called when the pooled model is handed back, so the next user gets it in a reset state.
    /// </summary>
    void PoolReset();
}
