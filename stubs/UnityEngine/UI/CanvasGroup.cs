// Stand-in for Unity's CanvasGroup (engine rendering): keeps the group's alpha.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
