/*
 * Switches every Button under searchRoot, inactive ones included, to interactable or not in one
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ボタン押下状態をダサファイン
/// </summary>
public class ButtonStateManager : MonoBehaviour
{

	//	Use this for initialization
	void Start() {

	}

	[SerializeField] public GameObject searchRoot;

	UnityEngine.UI.Button[] allScreenButtons;

	public void Set(bool flag) {
		// The buttons are gathered only on the first call and then reused, so buttons added under
		// searchRoot later are not switched.
		if (allScreenButtons == null) { allScreenButtons = searchRoot.GetComponentsInChildren<UnityEngine.UI.Button>(true); }
		foreach (var button in allScreenButtons) {
			button.interactable = flag;
		}
	}
}
