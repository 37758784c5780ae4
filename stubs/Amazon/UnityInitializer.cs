// Stand-in for the AWS SDK for Unity's UnityInitializer (Amazon): the scene object the SDK needs
// before it makes calls. Nothing is sent from here, so it holds nothing.
using UnityEngine;

namespace Amazon
{
	public class UnityInitializer : MonoBehaviour
	{
	}
}
