/*
 * Keeps the score for a run. Destroyed obstacles and vehicles add points to KillScore through
 * session events, and each Tick rebuilds DistanceScore from the distance travelled. TotalScore
 * then adds a level-based bonus on top. Tick also feeds the score stat with each change and fires
 * NewHighScore when the earlier best is passed. Init must run before destructions are counted.
 */
using com.torvinex.pangolin.config;
using pangolin;
using pangolin.Utility;

public class ScoreTracker : ITickable
{
    public readonly Command NewHighScore = new Command();

    private GameSessionModel GameSession;
    private long lastScore;
    public long DistanceScore;
    public long KillScore;
    private StatType totalScoreStatType;
    private long lastHighScore;

    public ScoreTracker(GameSessionModel gameSession, StatType scoreStatType)
    {
        GameSession = gameSession;
        totalScoreStatType = scoreStatType;
    }

    public long TotalScore 
    { 
        get { return KillScore + DistanceScore + BonusScore; }
    }

    /// Bonus on the player's local score based upon their level
    public long BonusScore
    { 
        get
        {
            var distanceAndKillScore = KillScore + DistanceScore; /// Gameplay total prior to applying bonus
            // Example: kill plus distance of 1000, level 5 and a multiplier of 0.02 give a bonus
            // of 100, for a total of 1100. The cast drops any fraction.
            var rewardMultiplier = GameSession.Player.Resources.Level * GameConfigHandler.Instance.GlobalConfig.PlayerLevelScoreMultiplier; /// Bonus metric

            return (long)(distanceAndKillScore * rewardMultiplier);
        }
    }

    public void Init()
    {
        // The earlier best is read once here. A StatType with no high-score counterpart leaves it
        // at 0, and then NewHighScore never fires.
        var stat = totalScoreStatType.GetHighScoreStatType();
        if (stat != StatType.None)
        {
            lastHighScore = GameSession.Player.Stats.Get(stat);
        }

        GameSession.OnVehicleDestroyed.AddListener(VehicleDestroyed);
        GameSession.OnObstacleDestroyed.AddListener(ObstacleDestroyed);
    }

    private void ObstacleDestroyed(ObstacleModel obstacle)
    {
        // Events for targets that are still alive are ignored. Points are scaled by the player
        // vehicle's ScoreModifier and then truncated.
        if (obstacle.Health.IsAlive)
            return;

        KillScore += (long)(obstacle.Definition.pointsValue * (double)GameSession.ActiveVehicle.Buffs.ScoreModifier);

        GameSession.Player.Stats.Add(StatType.EnemiesDestroyed, 1);
    }

    private void VehicleDestroyed(VehicleModel vehicle)
    {
        if (vehicle.Health.IsAlive)
            return;

        KillScore += (long)(vehicle.Template.pointsValue * (double)GameSession.ActiveVehicle.Buffs.ScoreModifier);

        GameSession.Player.Stats.Add(StatType.OtherVehicleDestroyed, 1);
    }

    public void Tick(float deltaTime)
    {
        // No score when a boss vehicle exists
        if (GameSession.BossVehicle != null)
            return;

        // Recomputed from the total distance on every tick rather than accumulated.
        DistanceScore = (long)(GameSession.DistanceTravelled * GameConfigHandler.Instance.GlobalConfig.DistanceScoreMod * GameSession.PlayerVehicle.Template.distanceScoreMultiplier);
        var total = TotalScore; /// Combination of distance score and kill score (with bonuses applied)
        // Only the change since the last tick goes to the stat, so over a run the stat grows by
        // the final total.
        GameSession.Player.Stats.Add(totalScoreStatType, total - lastScore);

        // Requiring lastScore <= lastHighScore makes this fire only on the tick where the total
        // first crosses the old best.
        if (lastHighScore > 0 && total > lastHighScore && lastScore <= lastHighScore)
        {
            NewHighScore.Fire();
        }

        lastScore = total;
    }

    static readonly string[] ordersOfMagnitudeTran = new string[] { null, "score-K", "score-M", "score-B", "score-T" };
    static readonly string[] ordersOfMagnitudeFallback = new string[] { null, "K", "M", "B", "T" };

    public static string GetCommaShortenedScore(long score, bool addCommas = true)
    {
        var thousands = 1000 * 1000L;
        var den = 1L;
        var i = 0;
        // Values below a million are shown whole; each further step divides by another thousand,
        // up to the T suffix. Example: 2,500,000 fails the first check, moves to i = 1 and becomes
        // 2500 with the K suffix.
        while (true)
        {
            if (score < thousands || i >= ordersOfMagnitudeTran.Length - 1)
            {
                score = score/den;
                break;
            }
            i++;
            thousands *= 1000L;
            den *= 1000L;
        }

        var addedCommas = addCommas ? StringUtils.AddCommasToNumber(score) : score.ToString();
        if(i>0)
            addedCommas += Lang.Tran(ordersOfMagnitudeTran[i], ordersOfMagnitudeFallback[i]);

        return addedCommas;
    }
}
