using UnityEngine;

/// <summary>
/// Reads the player's touch input into a road position for the player's vehicle: while the
/// screen is held, the vehicle steers to the road position under the finger.
/// </summary>
public class PlayerInputController : IInputController
{
	private readonly RoadRunner runner = new RoadRunner();
	private GameSessionModel gameSession;
	private bool go;
	private bool userPause;

	public RoadRunner Runner
	{
		get { return runner; }
	}

	/// <summary>
	/// True once the player has touched the screen.
	/// </summary>
	public bool Go
	{
		get { return go; }
	}

	/// <summary>
	/// True while the race is playing and the player has let go of the screen.
	/// </summary>
	public bool UserPause
	{
		get { return userPause; }
	}

	public void Init(GameSessionModel gameSession)
	{
		this.gameSession = gameSession;
		runner.PoolReset();
		go = false;
		userPause = false;
	}

	public void CleanTimescale()
	{
		Time.timeScale = 1f;
	}

	public void Tick(float deltaTime)
	{
		bool held = Input.GetMouseButton(0);
		if (held)
		{
			go = true;
			float x = Screen.width > 0 ? Input.mousePosition.x / Screen.width : 0.5f;
			float position = Mathf.Lerp(-WorldBuilderStrategy.RoadHalfWidth, WorldBuilderStrategy.RoadHalfWidth, x);
			runner.LateralSpeed = deltaTime > 0 ? (position - runner.Position) / deltaTime : 0f;
			runner.Position = position;
		}
		else
		{
			runner.LateralSpeed = 0f;
		}
		userPause = go && !held && gameSession.State == GameSessionModel.GameState.Playing;
	}
}
