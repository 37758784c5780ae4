/*
 * Moves the object up and down on a sine wave around the y it had at Start. IsLocal picks local or
 * world space, and only the y coordinate is overwritten each frame.
 */
using UnityEngine;

public class Bob : MonoBehaviour
{
    public float Speed = 2.0f; // bob speed
    public float Height = 1.0f; // bob height
    public bool IsLocal = false;

    private Vector3 StartPos;

    private Transform _CachedTransform;
    public Transform CachedTransform { get { return _CachedTransform; } }

    public Vector3 Position
    {
        get
        {
            return IsLocal ? CachedTransform.localPosition : CachedTransform.position;
        }

        set
        {
            if (IsLocal)
            {
                CachedTransform.localPosition = value;
            }
            else
            {
                CachedTransform.position = value;
            }
        }
    }

    void Awake()
    {
        _CachedTransform = transform;
    }

    public void Start()
    {
        StartPos = Position;    // get the start position at game start
    }

    public void Update()
    {
        // Speed is the period in seconds. With Speed 2 and Time.time 2.5, perc is 0.25, the sine
        // of 90 degrees is 1, and the offset equals Height.
        var perc = (Time.time % Speed) / Speed;
        var bobPos = Mathf.Sin(perc * 360.0f * Mathf.Deg2Rad) * Height;

        var pos = Position;
        pos.y = StartPos.y + bobPos;
        Position = pos;
    }
}
