// Stand-in for uTools.uTweenFloat (render effect driver): holds the tweened value.
using UnityEngine;

namespace uTools
{
	public class uTweenFloat : MonoBehaviour
	{
		public float value;
	}
}
