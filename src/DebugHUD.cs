/*
 * Each frame during play, shows the elapsed run time, the active vehicle's damage per second and
 * an estimated enemy HP per second, with a sign showing which is larger.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.config;

public class DebugHUD : BaseHUD
{
    public Text DebugHpDpsText;

    public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.Playing;
    }

    public override void OnActivated()
    {
    }

    protected override void Update()
    {
        base.Update();

        var playerDPS = GameSession.ActiveVehicle.DPS;

        var enemyVehicle = GameConfigHandler.Instance.Data.NpcVehicleDatabase[0];
        var enemyHP = enemyVehicle.health * GameSession.ActiveVehicle.Power * GameSession.EnemyPowerMultiplier;

        var enemySpawnTime = Mathf.Lerp(GameSession.ActiveZoneFauna.MinVehicleSpawnInterval, GameSession.ActiveZoneFauna.MaxVehicleSpawnInterval, 0.5f);
        var enemyMoveTime = GameSession.ActiveVehicle.FinalMoveSpeed;
        // The HP comes from the first NPC vehicle, scaled by player power and the enemy
        // multiplier. A spawn interval halfway between 2 and 4 is 3, and with a move speed of 1.5
        // the estimate is 2 × enemy HP.
        var enemyHPPS = enemySpawnTime / enemyMoveTime * enemyHP;


        DebugHpDpsText.text = string.Format("{0:0.0}secs\n{1:0.0}dp/s {2} {3:0.0}hp/s", Time.time - GameSession.StartTime, playerDPS, (playerDPS < enemyHPPS) ? "<" : ">", enemyHPPS);
    }
}
