// Stand-in for UnityStandardAssets.ImageEffects.NoiseAndScratches (render effect): only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class NoiseAndScratches : MonoBehaviour
	{
	}
}
