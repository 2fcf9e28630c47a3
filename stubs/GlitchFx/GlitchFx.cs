// Stand-in for GlitchFx (render effect): keeps its intensity.
using UnityEngine;

public class GlitchFx : MonoBehaviour
{
	public float intensity;
}
