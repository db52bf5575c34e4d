using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// One row of a TableViewController&lt;T&gt;. Subclasses bind the row in UpdateContent.
	/// </summary>
	public class TableViewCell<T> : MonoBehaviour
	{
		/// <summary>
		/// Index of the bound entry in the table data.
		/// </summary>
		public int dataIndex { get; set; }

		/// <summary>
		/// Row height; also sizes the row's RectTransform.
		/// </summary>
		public float height
		{
			get { return rectTransform.sizeDelta.y; }
			set { rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, value); }
		}

		/// <summary>
		/// Distance from the top of the content; the row is placed there.
		/// </summary>
		public float top
		{
			get { return -rectTransform.anchoredPosition.y; }
			set { rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -value); }
		}

		private RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		/// <summary>
		/// Binds one entry; rows that show nothing of their own keep this empty body.
		/// </summary>
		public virtual void UpdateContent(T itemData)
		{
		}
	}
}
