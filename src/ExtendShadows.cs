/*
 * At start, sets the attached SFRenderer's extents to x from -1 to 1 and y from -1.5 to 1.
 */
using UnityEngine;

public class ExtendShadows : MonoBehaviour
{
    void Start()
    {
        GetComponent<SFRenderer>().extents = Rect.MinMaxRect(-1f, -1.5f, 1f, 1f);
    }
}
