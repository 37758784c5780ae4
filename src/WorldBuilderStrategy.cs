using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Lays the road ahead chunk by chunk, moves the race through its zones and tells listeners
/// when the zone changes. Distances on the road are in road units measured ahead of the player;
/// the road shown is RoadLength long and 2 * RoadHalfWidth wide.
/// </summary>
public class WorldBuilderStrategy : IWorldBuilderStrategy
{
	public enum ZoneNotifyTypes
	{
		Difficulty,
	}

	public const float RoadLength = 1600f;
	public const float RoadHalfWidth = 467.5f;
	public const float LaneWidth = 187f;
	public const float ChunkLength = RoadLength;

	/// <summary>
	/// Road units a second for each point of a vehicle template's speed; DistanceTravelled counts
	/// in these points (metres).
	/// </summary>
	public const float UnitsPerSpeed = 100f;

	/// <summary>
	/// How far past the road's ends an entity goes before it is removed.
	/// </summary>
	public const float OffRoadMargin = 200f;

	/// <summary>
	/// Half the size of a vehicle's footprint, across and along the road.
	/// </summary>
	public const float HitHalfWidth = 80f;
	public const float HitHalfLength = 120f;

	public readonly Command<ZoneTemplate, ZoneNotifyTypes> OnZoneChanged = new Command<ZoneTemplate, ZoneNotifyTypes>();

	private GameSessionModel gameSession;
	private ZoneTemplate[] zones;
	private int zoneIndex;
	private readonly Queue<KeyValuePair<RoadChunkTemplate, bool>> pendingChunks = new Queue<KeyValuePair<RoadChunkTemplate, bool>>();
	private int chunkCounter;

	/// <summary>
	/// True when two runners' footprints overlap.
	/// </summary>
	public static bool Touches(RoadRunner a, RoadRunner b)
	{
		return Mathf.Abs(a.Position - b.Position) < HitHalfWidth && Mathf.Abs(a.Distance - b.Distance) < HitHalfLength;
	}

	/// <summary>
	/// The race runs through the holiday's zone, the league room's zones, or every zone that is
	/// not special, in that order of choice.
	/// </summary>
	public void Init(GameSessionModel gameSession)
	{
		this.gameSession = gameSession;

		var holiday = gameSession.Settings.HolidayConfig;
		if (holiday != null && holiday.mechanics != null && holiday.mechanics.raceZone != null)
		{
			zones = new[] { holiday.mechanics.raceZone };
		}
		else if (gameSession.LeagueRoom != null && gameSession.LeagueRoom.Zones != null && gameSession.LeagueRoom.Zones.Length > 0)
		{
			zones = gameSession.LeagueRoom.Zones;
		}
		else
		{
			zones = System.Array.FindAll(GameConfigHandler.Instance.Data.ZoneDatabase, z => !z.specialZone);
		}

		zoneIndex = 0;
		gameSession.ActiveZoneTemplate = zones[0];
		pendingChunks.Enqueue(new KeyValuePair<RoadChunkTemplate, bool>(zones[0].startChunk, false));
		FillRoad(0f);
	}

	/// <summary>
	/// Road units a second that the road moves past the player.
	/// </summary>
	public float GetEnvironmentSpeed()
	{
		var vehicle = gameSession.ActiveVehicle;
		if (vehicle == null || !vehicle.Health.IsAlive)
		{
			return 0f;
		}
		return vehicle.FinalMoveSpeed * gameSession.FinalDifficultyModifier;
	}

	public void Tick(float deltaTime)
	{
		float delta = GetEnvironmentSpeed() * deltaTime;

		if (gameSession.State == GameSessionModel.GameState.Playing)
		{
			gameSession.DistanceTravelled += delta / UnitsPerSpeed;
			gameSession.DeltaTravelledAccumulator += delta / UnitsPerSpeed;
		}

		var chunks = gameSession.RoadChunks;
		for (int i = chunks.Count - 1; i >= 0; i--)
		{
			chunks[i].Runner.Distance -= delta;
			if (chunks[i].Runner.Distance < -ChunkLength)
			{
				gameSession.DestroyRoadChunkModel(chunks[i]);
			}
		}
		var overlays = gameSession.RoadOverlays;
		for (int i = overlays.Count - 1; i >= 0; i--)
		{
			overlays[i].Runner.Distance -= delta;
			if (overlays[i].Runner.Distance < -ChunkLength)
			{
				gameSession.DestroyRoadOverlayModel(overlays[i]);
			}
		}

		if (gameSession.NextZoneTraveller >= 1f)
		{
			gameSession.NextZoneTraveller -= 1f;
			NextZone();
		}

		float end = 0f;
		foreach (var chunk in chunks)
		{
			end = Mathf.Max(end, chunk.Runner.Distance + ChunkLength);
		}
		FillRoad(end);
	}

	/// <summary>
	/// Moves to the next zone (the last one repeats): the road goes on with the old zone's end,
	/// the new zone's transition and start chunks.
	/// </summary>
	private void NextZone()
	{
		var oldZone = gameSession.ActiveZoneTemplate;
		zoneIndex = Mathf.Min(zoneIndex + 1, zones.Length - 1);
		var zone = zones[zoneIndex];

		pendingChunks.Enqueue(new KeyValuePair<RoadChunkTemplate, bool>(oldZone.endChunk, true));
		pendingChunks.Enqueue(new KeyValuePair<RoadChunkTemplate, bool>(zone.transitionChunk, true));
		pendingChunks.Enqueue(new KeyValuePair<RoadChunkTemplate, bool>(zone.startChunk, false));

		gameSession.ActiveZoneTemplate = zone;
		OnZoneChanged.Fire(zone, ZoneNotifyTypes.Difficulty);
	}

	/// <summary>
	/// Lays chunks from the given distance until the road reaches a chunk past its far end.
	/// </summary>
	private void FillRoad(float end)
	{
		var zone = gameSession.ActiveZoneTemplate;
		while (end < RoadLength + ChunkLength)
		{
			RoadChunkTemplate template = null;
			bool isTransition = false;
			while (template == null && pendingChunks.Count > 0)
			{
				var next = pendingChunks.Dequeue();
				template = next.Key;
				isTransition = next.Value;
			}
			if (template == null)
			{
				template = zone.chunks[chunkCounter++ % zone.chunks.Length];
			}

			gameSession.CreateRoadChunkModel(zone, template, end, isTransition);
			gameSession.LastRoadChunkTemplate = template;

			if (zone.overlays != null && zone.overlays.Length > 0 && !isTransition)
			{
				var overlay = zone.overlays[chunkCounter % zone.overlays.Length];
				gameSession.CreateRoadOverlayModel(overlay, end);
			}
			end += ChunkLength;
		}
	}
}
