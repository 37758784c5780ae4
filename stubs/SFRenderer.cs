// Stand-in for the soft-shadow renderer plugin's SFRenderer (global): draws nothing here and holds
// the area its shadows cover.
using UnityEngine;

public class SFRenderer : MonoBehaviour
{
	public Rect extents { get; set; }
}
