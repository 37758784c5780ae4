/*
 * Displays one leaderboard row, which may be a regular entry, the top player or a boss, and
 * animates its rank, score and movement. Set fills the row and recolours it for the local player.
 * Set also prepares a rank-change arrow that stays hidden until ActivateRankChange reveals it.
 * SetRank finds the holiday reward tier for the shown rank, then tints the row and marks top or
 * bottom positions. LoadVehicleDisplay, StartMoving, StopMoving and TweenScore return coroutines
 * and tweens for the caller to sequence.
 */
using System.Collections;
using System.Linq;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.ui.holiday;
using com.torvinex.pangolin.util;
using com.torvinex.pangolin.Util;
using com.torvinex.utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardElement : MonoBehaviour, IPoolableGameObject
{
	/// <summary>
	/// Set only by the entry overload of Set, which compares it with the profile's server or local
	/// value to decide whether the row belongs to the player.
	/// </summary>
	public string Clide;
	[SerializeField] private Text Name = null;
	[SerializeField] private Text Rank = null;
	[SerializeField] private Text Level = null;
	[SerializeField] private Text Score = null;
	[SerializeField] private Text Taunt = null;
	[SerializeField] private Image ProfileImage = null;
	[SerializeField] private Image PlayerBG = null;
	[SerializeField] private Color playerRecolourColour = Color.black;
	[SerializeField] private GameObject[] playerObjects = null;
	[SerializeField] private GameObject[] nonPlayerObjects = null;
	[SerializeField] private GameObject ActiveStateGO = null;
	[SerializeField] private GameObject DefeatedStateGO = null;
	[SerializeField] private Image RankChangeArrow = null;
	[SerializeField] private Text RankChangeLabel = null;
	[SerializeField] private Image GangSignIcon = null;
	[SerializeField] private UIAnimSequence startMoving = null;
	[SerializeField] private UIAnimSequence endMoving = null;
	[SerializeField] private UIAnimSequence showRank = null;
	[SerializeField] private VehicleDisplayUI vehicleDisplayUi = null;
	[SerializeField] private UIAnimSequence vehicleDisplayAnim = null;
	[SerializeField] private Graphic[] playerRecolourItems = null;
	
	[SerializeField] private HolidayTierTinter tierTinter = null;
	[SerializeField] private GameObject tierPositionNotTop = null;
	[SerializeField] private GameObject tierPositionTop = null;
	[SerializeField] private GameObject tierPositionBottom = null;
	[SerializeField] private GameObject tierPositionNotBottom = null;

	private bool isPlayer;
	private uint carLevel;
	private uint bodyId;
	private uint paintId;
	private LiverySlot liverySlot;

    /// <summary>
    /// Current and previous ranks stored by Set, both -1 until then. Any PrevRankNumber of 0 or
    /// below turns off the rank-change display.
    /// </summary>
    public int RankNumber = -1;
    public int PrevRankNumber = -1;
	private HolidayConfig holidayConfig;

	public bool IsPlayer()
	{
		return isPlayer;
	}

	private void Awake()
    {
        // Adds a PooledGameObject only if the object lacks one, and exposes it through
        // PooledObject.
        PooledObject = gameObject.AddMissingComponent<PooledGameObject>();
    }

    /// <summary>
    /// The name text is a translation with the name inserted, and the object's name is built from
    /// that translated text.
    /// </summary>
    public void SetForTopPlayer(long score, string name, string portrait)
    {
        Lang.SetTran(Name, "leaderboard-topplayer", "name", name);
		gameObject.name = "LeaderboardElement Top Player " + Name.text;
        Score.text = ScoreTracker.GetCommaShortenedScore(score);

       	ResourceCache.LoadSpriteIntoImage(portrait, ProfileImage);	
    }
    
    /// <summary>
    /// DefeatedStateGO is shown when the boss is defeated and ActiveStateGO otherwise. Because
    /// isActive is a constant true, the comparison reduces to defeated itself.
    /// </summary>
    public void SetForBoss(long score, string name, string portrait, string taunt, string gangSign, bool defeated)
    {
        const bool isActive = true;
        
        Name.text = name;
        gameObject.name = "LeaderboardElement Boss " + Name.text;
        Score.text = ScoreTracker.GetCommaShortenedScore(score);
        Taunt.text = taunt;
        
       	ResourceCache.LoadSpriteIntoImage(portrait, ProfileImage);	
	
	    PlayerBG.enabled = true;
	
	    ActiveStateGO.SetActive(!defeated);
	    DefeatedStateGO.SetActive(defeated == isActive);

	    ResourceCache.LoadSpriteIntoImage(gangSign, GangSignIcon);
    }

	/// <summary>
	/// Passes rank as both the current and the previous rank, with animatingRank false, so
	/// ShouldShowRankChange is false for a row filled this way.
	/// </summary>
	public void Set(int rank, LeagueRoomEntryTO newEntry, HolidayConfig holidayConfig = null) {
		Clide = newEntry.Clide;

		Set(rank, newEntry.Score, LeaderboardUtil.GetName(newEntry), newEntry.PlayerInfo.ProfileImage, newEntry.PlayerInfo.Level,
			newEntry.Clide == App.Instance.Profile.GetServerOrLocalClide(), rank, false, newEntry.PlayerInfo.CarLevel, newEntry.PlayerInfo.BodyId,
			newEntry.PlayerInfo.PaintId, newEntry.PlayerInfo.LiverySlot, holidayConfig);
	}

	public void Set(
		int rank, 
		long score, 
		string name, 
		string portrait, 
		int level, 
		bool isPlayer, 
		int prevRank, 
		bool animatingRank, 
		uint carLevel, 
		uint bodyId, 
		uint paintId,
		LiverySlot liverySlot,
		HolidayConfig holidayConfig
	)
	{
		// Stored before SetRank runs, because SetRank reads holidayConfig for the tier logic. A
		// null config skips that logic.
		this.holidayConfig = holidayConfig;
		this.carLevel = carLevel;
		this.paintId = paintId;
		this.bodyId = bodyId;
		this.liverySlot = liverySlot;
		this.isPlayer = isPlayer;
		// While animating, and when the previous rank is above zero, the row first shows prevRank.
		// ActivateRankChange later writes RankNumber into the label.
		SetRank(animatingRank == true && prevRank > 0 ? prevRank : rank);
		Name.text = name;
		if (Level)
		{
			Lang.SetTran(Level, "level-number", "Level", StringUtils.AddCommasToInt(level), "Level [Level]");
		}
		SetScore(score);

		ResourceCache.LoadSpriteIntoImage(portrait, ProfileImage);

		// Only the player's row is recoloured, and null entries in the array are skipped.
		if (isPlayer)
		{
			foreach (Graphic item in playerRecolourItems)
			{
				if (item)
				{
					item.color = playerRecolourColour;
				}
			}
		}

		playerObjects.SetAllActive(isPlayer);
		nonPlayerObjects.SetAllActive(!isPlayer);

		if (PlayerBG)
		{
			PlayerBG.enabled = isPlayer;
		}

		// The arrow and label are hidden on every Set; ActivateRankChange shows them later.
		RankChangeArrow.gameObject.SetActive(false);
		RankChangeLabel.gameObject.SetActive(false);

		RankNumber = rank;
		PrevRankNumber = prevRank;

		if(ShouldShowRankChange() == true && RankChangeArrow != null && RankChangeLabel != null)
		{
			// When prevRank > rank (for example 7 then 3), the arrow is upright and green.
			// Otherwise it is rotated 180 degrees and red.
			bool dropsInRank = prevRank > rank;
			RankChangeArrow.transform.localRotation = dropsInRank == true 
				? Quaternion.Euler(0f,0f,0f)
				: Quaternion.Euler(0f,0f,180f);
			RankChangeArrow.color = dropsInRank == true 
				? new Color32(0, 255, 86, 255) 
				: new Color32(255, 84, 64, 255); 

			// The label shows the previous rank, not the new one.
			RankChangeLabel.text = prevRank.ToString();
		}

		if (vehicleDisplayAnim)
		{
			vehicleDisplayAnim.Cache();
		}
	}

	/// <summary>
	/// Returns the vehicle display's loading enumerator for the caller to run, or null when no
	/// vehicleDisplayUi is assigned. The car level, body, paint and livery come from the last Set.
	/// </summary>
	public IEnumerator LoadVehicleDisplay()
	{
		if (vehicleDisplayUi)
		{
            VehicleTemplate vehicle = GameConfigHandler.Instance.GetPlayerVehicleTemplateByVehicleLevel((int)carLevel);
			VehicleBodyConfig body = GameConfigHandler.Instance.Data.GetVehicleBodyConfigById(bodyId);
			SkinConfig paint = GameConfigHandler.Instance.Data.GetSkinConfigById(paintId);

			return vehicleDisplayUi.SetAsync(vehicle, body, paint, liverySlot);
		}
		
		return null;
	}

	/// <summary>
	/// Needs vehicleDisplayAnim to be assigned. Set caches the sequence beforehand when it is
	/// present.
	/// </summary>
	public Sequence StartVehicleDisplayAnimation()
	{
		return vehicleDisplayAnim.OnTriggerSequence();
	}
	
	public void SetRank(int rank)
	{
		if (Rank)
		{
			Rank.text = StringUtils.AddCommasToNumber(rank);
		}

		if (holidayConfig != null)
		{
			int tierIndexForRank = HolidayConfigExtensions.FindTierIndexForRank(holidayConfig, rank);
	
			// do tinting
			if (tierTinter != null)
			{
				tierTinter.Setup(holidayConfig, tierIndexForRank);
			}
			
			// do top/bottom prizes
			HolidayRewardTier tier = holidayConfig.mechanics.rewardTiers.ElementAtOrDefault(tierIndexForRank);
			// Example: in a tier with rankTop 1 and rankBottom 10, rank 1 is marked top and rank
			// 10 bottom. Ranks 2 to 9 show the not-top and not-bottom objects.
			bool isTop = tier != null && tier.rankTop == rank;
			bool isBottom = tier != null && tier.rankBottom == rank;
			
			tierPositionNotTop.SetActiveIfExists(!isTop);
			tierPositionTop.SetActiveIfExists(isTop);
			tierPositionBottom.SetActiveIfExists(isBottom);
			tierPositionNotBottom.SetActiveIfExists(!isBottom);
		}
	}

	public void SetNameAndProfileImage(string name, string profileImage)
	{
		Name.text = name;
		gameObject.name = "LeaderboardElement " + Name.text;
		ResourceCache.LoadSpriteIntoImage(profileImage, ProfileImage);
	}

	/// <summary>
	/// Always writes the final RankNumber into the rank text. It shows the arrow and label and
	/// plays showRank only when a change should show, and returns that decision.
	/// </summary>
	public bool ActivateRankChange()
	{
		bool isActive = ShouldShowRankChange();

		RankChangeArrow.gameObject.SetActive(isActive);
		RankChangeLabel.gameObject.SetActive(isActive);
		if (Rank)
		{
			Rank.text = StringUtils.AddCommasToNumber(RankNumber);
		}

		if(showRank && isActive)
		{
			showRank.OnTriggerSequence();
		}
		return isActive;
	}

	/// <summary>
	/// A change shows only if the previous rank is above zero. The player's row shows any change,
	/// while other rows show only a fall from PrevRankNumber to a smaller RankNumber. Example:
	/// previous 5, now 8 shows for the player only.
	/// </summary>
	private bool ShouldShowRankChange()
	{
		return PrevRankNumber > 0 &&
		(
			isPlayer == true ?
			RankNumber != PrevRankNumber :
			RankNumber < PrevRankNumber
		);
	}

	/// <summary>
	/// Returns the coroutine so callers can yield until startMoving stops playing. It finishes at
	/// once when startMoving is not assigned.
	/// </summary>
	public Coroutine StartMoving()
	{
		return StartCoroutine(StartMovingTask());
	}

	private IEnumerator StartMovingTask()
	{
		if (startMoving)
		{
			startMoving.OnTriggerSequence();
			while (startMoving.IsPlaying())
			{
				yield return null;
			}
		}
	}

	public void SetScore(long score)
	{
		Score.text = ScoreTracker.GetCommaShortenedScore(score);
	}

	/// <summary>
	/// Tweens from prevScore to newScore with InOutQuad easing, copying the formatted text to
	/// extra1 and extra2 when they are given. The setter updates the captured prevScore, so the
	/// text is only rewritten on frames where the tweened value changes.
	/// </summary>
	public void TweenScore(long prevScore, long newScore, float duration, LeaderboardElement extra1, LeaderboardElement extra2)
	{
		DOTween.To(
			() =>
			{
				return prevScore;
			},
			(s) =>
			{
				if (s != prevScore)
				{
					Score.text = ScoreTracker.GetCommaShortenedScore(s);
					if (extra1)
					{
						extra1.Score.text = Score.text;
					}
					if (extra2)
					{
						extra2.Score.text = Score.text;
					}
					prevScore = s;
				}
			},
			newScore,
			duration
		).SetEase(Ease.InOutQuad);
	}

    /// <summary>
    /// Works like StartMoving, but for the endMoving sequence.
    /// </summary>
    public Coroutine StopMoving()
	{
		return StartCoroutine(StopMovingTask());
	}

    private IEnumerator StopMovingTask()
    {
		if (endMoving)
		{
			endMoving.OnTriggerSequence();
			while (endMoving.IsPlaying())
			{
				yield return null;
			}
		}
    }

	public PooledGameObject PooledObject
	{
		get; private set;
	}					

	public void OnPoolAwake()
	{
		
	}

	public void OnPoolSleep()
	{
		
	}

	/// <summary>
	/// Explicit interface implementation that returns this component's own GameObject.
	/// </summary>
	GameObject IPoolableGameObject.gameObject
	{
		get
		{
			return gameObject;
		}
	}
}
