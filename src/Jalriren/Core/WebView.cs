/*
 * Wraps a WebViewObject on a new "WebView" GameObject under the given parent. The constructor adds
 * and initializes it, Show records and logs the title, loads the URL and makes it visible, and
 * Close only turns visibility off.
 */
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// The in-app browser (App.webView): shows a page under a title bar; Close hides it.
    /// </summary>
    public class WebView
    {
        readonly WebViewObject _webViewObject;

        public string title { get; private set; }

        public WebView(Transform parent)
        {
            var go = new GameObject("WebView");
            go.transform.SetParent(parent, false);
            _webViewObject = go.AddComponent<WebViewObject>();
            _webViewObject.Init();
        }

        public string url
        {
            get { return _webViewObject.url; }
        }

        public bool isShown
        {
            get { return _webViewObject.visibility; }
        }

        public void Show(string url, string title)
        {
            // title keeps this value after Close until the next Show.
            this.title = title;
            Debug.Log("[WebView] " + title);
            _webViewObject.LoadURL(url);
            _webViewObject.SetVisibility(true);
        }

        public void Close()
        {
            _webViewObject.SetVisibility(false);
        }
    }
}
