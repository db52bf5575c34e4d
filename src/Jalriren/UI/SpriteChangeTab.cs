using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// One tab: a tap selects it in its TabGroup, swaps the sprite and runs onSelectedFunction.
	/// </summary>
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(Image))]
	public class SpriteChangeTab : MonoBehaviour
	{
		[SerializeField]
		private Sprite _selectedSprite;
		[SerializeField]
		private Sprite _normalSprite;

		/// <summary>
		/// Run when the tab is tapped.
		/// </summary>
		public Action onSelectedFunction;

		public bool isSelected { get; private set; }

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnClickTab);
		}

		public void SetSelected(bool selected)
		{
			isSelected = selected;
			GetComponent<Image>().sprite = selected ? _selectedSprite : _normalSprite;
		}

		private void OnClickTab()
		{
			TabGroup group = transform.parent != null ? transform.parent.GetComponent<TabGroup>() : null;
			if (group != null)
			{
				for (int i = 0; i < transform.parent.childCount; i++)
				{
					if (transform.parent.GetChild(i) == transform)
					{
						group.SetOptionalTabSelected(i);
					}
				}
			}
			else
			{
				SetSelected(true);
			}
			if (onSelectedFunction != null)
			{
				onSelectedFunction();
			}
		}
	}
}
