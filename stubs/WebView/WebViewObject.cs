// Stand-in for WebViewObject (device web view): prints each call; CallFromJS plays the page's Unity.call.
using System;
using UnityEngine;

/// <summary>
/// Logs each call instead of driving a native web view; CallFromJS hands its message straight to
/// the callback given to Init.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	public void Init(Action<string> callback)
	{
		this.callback = callback;
		Debug.Log("WebView: init");
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Debug.Log("WebView: margins " + left + "," + top + "," + right + "," + bottom);
	}

	public void SetVisibility(bool visible)
	{
		Debug.Log("WebView: visible " + visible);
	}

	public void EvaluateJS(string js)
	{
		Debug.Log("WebView: evaluate " + js);
	}

	public void LoadURL(string url)
	{
		Debug.Log("WebView: load " + url);
	}

	public void CallFromJS(string message)
	{
		callback(message);
	}
}
