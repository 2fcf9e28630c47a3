using UnityEngine;

public class KeyPressChecker : MonoBehaviour {
	/// <summary>
	/// Static and shared by all instances; at least one active instance must run Update.
	/// </summary>
	private static bool _pressed = false;

	public static bool pressed {
		get {
			return _pressed;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) { _pressed = true; }
		// A press and a release in the same frame leave it false.
		if (Input.GetMouseButtonUp(0)) { _pressed = false; }
	}
}
