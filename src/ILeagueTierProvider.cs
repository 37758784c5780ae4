/*
 * Exposes a league tier number; IPlayerProfile extends this contract.
 */
using com.torvinex.pangolin.config;

public interface ILeagueTierProvider {
    int LeagueTier { get; }
}
