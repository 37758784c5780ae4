using UnityEngine;

public class Spinner : MonoBehaviour {

	// Update is called once per frame
	void Update () 
	{
        // Set from absolute time, not accumulated: 90 degrees per second about Z, so one turn
        // takes 4 s.
        transform.rotation = Quaternion.AngleAxis(90.0f * Time.time, Vector3.forward);
	}
}
