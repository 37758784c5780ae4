/*
 * Exposes a LocalClide string; IPlayerProfile extends this alongside a separate ServerClide.
 */
using com.torvinex.pangolin.config;

public interface ILocalClideProvider {
    string LocalClide { get; }
}
