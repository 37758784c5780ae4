using com.torvinex.pangolin.config;
using TorviNex.Login;

public interface ILocalClideProvider {
    /// <summary>
    /// IPlayerProfile implements this next to its separate ServerClide.
    /// </summary>
    string LocalClide { get; }
}
