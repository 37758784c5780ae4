/*
 * Tickable world builder, initialised from a game session, that reports an environment speed.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

public interface IWorldBuilderStrategy : ITickable
{
    void Init(GameSessionModel gameSession);
    float GetEnvironmentSpeed();
}
