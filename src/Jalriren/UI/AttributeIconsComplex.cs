/*
 * Rebuilds a grid of attribute icons on each SetAttr call: one row per non-empty bonus list, each
 * icon's sprite found by the attribute's place in ATTRS, and the height set to the rows used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The attribute icons of an ability: one row per bonus list, one icon per attribute (1,2,3 打斬刺,
	/// 10,11,12 火水風, 20,21 聖呪). The height grows with the rows shown.
	/// </summary>
	public class AttributeIconsComplex : MonoBehaviour
	{
		private static readonly int[] ATTRS = { 1, 2, 3, 10, 11, 12, 20, 21 };

		[SerializeField]
		private GameObject _iconPrefab;
		[SerializeField]
		private Sprite[] _attrSprites;
		[SerializeField]
		private float _rowHeight = 32f;

		private readonly List<GameObject> _icons = new List<GameObject>();

		public void SetAttr(List<int> bonus1Attrs, List<int> bonus2Attrs)
		{
			// Icons from the previous call are destroyed first, so each call starts from an empty
			// grid.
			foreach (GameObject icon in _icons)
			{
				Destroy(icon);
			}
			_icons.Clear();
			int rows = 0;
			foreach (List<int> attrs in new List<int>[] { bonus1Attrs, bonus2Attrs })
			{
				// A null or empty list adds no row, so only a second list fills row 0.
				if (attrs == null || attrs.Count == 0)
				{
					continue;
				}
				foreach (int attr in attrs)
				{
					GameObject go = _iconPrefab != null ? Instantiate(_iconPrefab) : new GameObject("Attr");
					go.name = "Attr" + attr;
					go.transform.SetParent(transform, false);
					go.SetActive(true);
					RectTransform rt = (RectTransform)go.transform;
					// The x offset counts every icon placed so far, not only this row's: two icons
					// in the first list and one in the second put that one at (64, -32) with the
					// default 32.
					rt.anchoredPosition = new Vector2(_icons.Count * _rowHeight, -rows * _rowHeight);
					Image image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
					// An attribute missing from ATTRS gives -1, leaving the image's sprite as it
					// was.
					int index = System.Array.IndexOf(ATTRS, attr);
					if (_attrSprites != null && index >= 0 && index < _attrSprites.Length)
					{
						image.sprite = _attrSprites[index];
					}
					_icons.Add(go);
				}
				rows++;
			}
			RectTransform self = (RectTransform)transform;
			self.sizeDelta = new Vector2(self.sizeDelta.x, rows * _rowHeight);
		}
	}
}
