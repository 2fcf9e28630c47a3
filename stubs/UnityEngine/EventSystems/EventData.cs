// Stand-in for Unity's UnityEngine.EventSystems event data and handler interfaces (engine input).
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { }

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour { }
}
