using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// The parent of SpriteChangeTabs: exactly one child tab is shown selected.
	/// </summary>
	public class TabGroup : MonoBehaviour
	{
		[SerializeField]
		private int _defaultIndex = 0;

		private void Start()
		{
			SetOptionalTabSelected(_defaultIndex);
		}

		/// <summary>
		/// Shows the tab at that child index selected, without running its onSelectedFunction.
		/// </summary>
		public void SetOptionalTabSelected(int index)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				SpriteChangeTab tab = transform.GetChild(i).GetComponent<SpriteChangeTab>();
				if (tab != null)
				{
					tab.SetSelected(i == index);
				}
			}
		}
	}
}
