using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Page dots that follow the carousel beside them (the first CarouselRect under the same parent).
	/// Every page change lights its dot and is passed on through onChangeCurrentPage.
	/// </summary>
	public class UIIndicator : MonoBehaviour
	{
		[SerializeField]
		private GameObject _dotPrefab;
		[SerializeField]
		private Sprite _onSprite;
		[SerializeField]
		private Sprite _offSprite;

		/// <summary>
		/// Called with the new page index whenever the page changes.
		/// </summary>
		public Action<int> onChangeCurrentPage;

		private readonly List<Image> _dots = new List<Image>();
		private CarouselRect _carouselRect;
		private int _currentPage;

		private void Start()
		{
			if (_dotPrefab != null && _dotPrefab.transform.parent == transform)
			{
				_dotPrefab.SetActive(false);
			}
			_carouselRect = FindCarousel();
			if (_carouselRect != null)
			{
				_carouselRect.onIndexChanged += OnCarouselIndexChanged;
				_currentPage = _carouselRect.currentItemIndex;
				if (_dots.Count == 0)
				{
					setTotalPage(_carouselRect.pageCount);
				}
			}
		}

		private void OnDestroy()
		{
			if (_carouselRect != null)
			{
				_carouselRect.onIndexChanged -= OnCarouselIndexChanged;
			}
		}

		/// <summary>
		/// Rebuilds the dots, one per page.
		/// </summary>
		public void setTotalPage(int total)
		{
			foreach (Image dot in _dots)
			{
				if (dot != null)
				{
					Destroy(dot.gameObject);
				}
			}
			_dots.Clear();
			for (int i = 0; i < total; i++)
			{
				GameObject go = _dotPrefab != null ? Instantiate(_dotPrefab) : new GameObject("Dot");
				go.name = "Dot" + i;
				go.transform.SetParent(transform, false);
				go.SetActive(true);
				Image image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
				_dots.Add(image);
			}
			RefreshDots();
		}

		private void OnCarouselIndexChanged(int page)
		{
			_currentPage = page;
			RefreshDots();
			if (onChangeCurrentPage != null)
			{
				onChangeCurrentPage(page);
			}
		}

		private void RefreshDots()
		{
			for (int i = 0; i < _dots.Count; i++)
			{
				_dots[i].sprite = i == _currentPage ? _onSprite : _offSprite;
			}
		}

		private CarouselRect FindCarousel()
		{
			for (Transform parent = transform.parent; parent != null; parent = parent.parent)
			{
				CarouselRect[] found = parent.GetComponentsInChildren<CarouselRect>(true);
				if (found.Length > 0)
				{
					return found[0];
				}
			}
			return null;
		}
	}
}
