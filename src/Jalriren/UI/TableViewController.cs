using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A vertical list on a ScrollRect: one cell per entry of tableData, cloned from the cell prefab and reused on
	/// each redraw. Subclasses set tableData as a whole, call UpdateContents and give the row heights.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public abstract class TableViewController<T> : MonoBehaviour
	{
		/// <summary>
		/// The row template (an inactive child or a prefab holding a TableViewCell&lt;T&gt;).
		/// </summary>
		[SerializeField]
		private GameObject _cellPrefab;

		/// <summary>
		/// The data set, held as given.
		/// </summary>
		protected List<T> tableData = new List<T>();

		private readonly List<TableViewCell<T>> _cells = new List<TableViewCell<T>>();
		private ScrollRect _scrollRect;

		protected ScrollRect scrollRect
		{
			get
			{
				if (_scrollRect == null)
				{
					_scrollRect = GetComponent<ScrollRect>();
				}
				return _scrollRect;
			}
		}

		protected virtual void Awake()
		{
			// A template that sits in the list itself is not a row.
			if (_cellPrefab != null && _cellPrefab.transform.parent != null)
			{
				_cellPrefab.SetActive(false);
			}
		}

		protected abstract float CellHeightAtIndex(int index);

		/// <summary>
		/// Redraws every row from tableData; rows beyond the data are removed, so an empty list clears the view.
		/// </summary>
		protected void UpdateContents()
		{
			List<T> data = tableData ?? new List<T>();
			while (_cells.Count < data.Count)
			{
				_cells.Add(CreateCell(_cells.Count));
			}
			while (_cells.Count > data.Count)
			{
				TableViewCell<T> last = _cells[_cells.Count - 1];
				_cells.RemoveAt(_cells.Count - 1);
				if (last != null)
				{
					Destroy(last.gameObject);
				}
			}

			float top = 0f;
			for (int i = 0; i < data.Count; i++)
			{
				TableViewCell<T> cell = _cells[i];
				float height = CellHeightAtIndex(i);
				cell.dataIndex = i;
				cell.top = top;
				cell.height = height;
				cell.UpdateContent(data[i]);
				top += height;
			}
			RectTransform content = scrollRect.content;
			content.sizeDelta = new Vector2(content.sizeDelta.x, top);
		}

		private TableViewCell<T> CreateCell(int index)
		{
			GameObject go = _cellPrefab != null ? Instantiate(_cellPrefab) : new GameObject("Cell");
			go.name = "Cell" + index;
			go.transform.SetParent(scrollRect.content, false);
			go.SetActive(true);
			TableViewCell<T>[] found = go.GetComponentsInChildren<TableViewCell<T>>(true);
			if (found.Length > 0)
			{
				return found[0];
			}
			// A blank prefab holds no row yet: give it the row class written for T.
			MethodInfo add = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(CellType());
			return (TableViewCell<T>)add.Invoke(go, null);
		}

		/// <summary>
		/// The row class for T: the first concrete TableViewCell&lt;T&gt; subclass by name, else the base.
		/// </summary>
		private static Type CellType()
		{
			if (_cellType == null)
			{
				_cellType = typeof(TableViewCell<T>).Assembly.GetTypes()
					.Where(t => !t.IsAbstract && typeof(TableViewCell<T>).IsAssignableFrom(t))
					.OrderBy(t => t.FullName, StringComparer.Ordinal)
					.DefaultIfEmpty(typeof(TableViewCell<T>))
					.First();
			}
			return _cellType;
		}

		private static Type _cellType;
	}
}
