using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Shows an image given by path in the RawImage on this object: a URL is downloaded, any other path is
	/// loaded from Resources. The engine stand-in does not decode images, so a downloaded image shows as a
	/// texture named after its file.
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class WWWTexture : MonoBehaviour
	{
		private Coroutine _loading;

		public string path { get; private set; }

		public void setTexture(string path)
		{
			this.path = path;
			if (_loading != null)
			{
				StopCoroutine(_loading);
				_loading = null;
			}
			if (string.IsNullOrEmpty(path))
			{
				GetComponent<RawImage>().texture = null;
				return;
			}
			if (path.StartsWith("http://") || path.StartsWith("https://"))
			{
				_loading = StartCoroutine(Download(path));
				return;
			}
			GetComponent<RawImage>().texture = Resources.Load<Texture2D>(path);
		}

		private IEnumerator Download(string url)
		{
			WWW www = new WWW(url);
			yield return www;
			_loading = null;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("WWWTexture: " + url + " " + www.error);
				yield break;
			}
			Texture2D texture = new Texture2D(2, 2);
			texture.name = System.IO.Path.GetFileNameWithoutExtension(url);
			GetComponent<RawImage>().texture = texture;
		}
	}
}
