/*
 * Each call destroys the earlier stars and creates one per rarity step, from the prefab or a bare
 * object, laid out left to right _starWidth apart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// A row of stars, one per rarity step.
	/// </summary>
	public class RarityStars : MonoBehaviour
	{
		[SerializeField]
		private GameObject _starPrefab;
		[SerializeField]
		private float _starWidth = 24f;

		private readonly List<GameObject> _stars = new List<GameObject>();

		public void InstantiateRarityStars(int rarity)
		{
			foreach (GameObject star in _stars)
			{
				Destroy(star);
			}
			_stars.Clear();
			// A rarity of 0 or less leaves no stars. Rarity 3 with width 24 places stars at x 0,
			// 24 and 48.
			for (int i = 0; i < rarity; i++)
			{
				GameObject star = _starPrefab != null ? Instantiate(_starPrefab) : new GameObject("Star");
				star.name = "Star" + i;
				star.transform.SetParent(transform, false);
				star.SetActive(true);
				((RectTransform)star.transform).anchoredPosition = new Vector2(i * _starWidth, 0f);
				_stars.Add(star);
			}
		}
	}
}
