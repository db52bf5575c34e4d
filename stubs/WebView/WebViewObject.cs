// Stand-in for the in-app browser plugin (WebViewObject): it keeps what it is asked to show and logs it.
using UnityEngine;

/// <summary>
/// An in-app browser view on a GameObject: Init, LoadURL and SetVisibility only record and log the request.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }

	public bool visibility { get; private set; }

	public void Init()
	{
		Debug.Log("[WebView] Init");
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Debug.Log("[WebView] SetMargins " + left + "," + top + "," + right + "," + bottom);
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("[WebView] LoadURL " + url);
	}

	public void SetVisibility(bool visibility)
	{
		this.visibility = visibility;
		Debug.Log("[WebView] SetVisibility " + visibility);
	}
}
