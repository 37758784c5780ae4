using UnityEngine;

/// Mobile vehicle coordinates and characteristics
public class RoadRunner
{
    public float Position; /// Lateral position of the vehicle
    public float Distance; /// Forward distance travelled so far
    public float LateralSpeed; /// Lateral speed of the vehicle

    public void PoolReset()
    {
        Position = 0f;
        Distance = 0f;
        LateralSpeed = 0f;
    }

    public int Lane
    {
        // Rounds to the nearest lane centre, so position 280 gives lane 1 and -300 gives lane -2.
        get { return Mathf.RoundToInt(Position / 187f); }
    }

    public Vector2 Location
    {
        get{  return new Vector2(Position, Distance); }
    }

    public Vector2 Normalised
    {
        get
        {
            // Maps both axes into 0..1 and clamps values outside the road or beyond distance 1600.
            return new Vector2(
                Mathf.Clamp01((Position - -467.5f)/935f),
                Mathf.Clamp01(Distance / 1600f)
                );
        }
    }
}
