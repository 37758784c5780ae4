using UnityEngine;
public class SimpleAnimation : MonoBehaviour
{
    /// <summary>
    /// Captured once at start, so the swing is always centred on the initial position.
    /// </summary>
    Vector3 pos;
    public float width = 8;
    public float speed = 1;
    // Use this for initialization
    void Start()
    {
        this.pos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Swings from -width to +width along world X; a full cycle takes 2π/speed seconds, about
        // 6.28 s at speed 1.
        transform.position = pos + Vector3.right * Mathf.Sin(Time.time * speed) * width;
    }
}
