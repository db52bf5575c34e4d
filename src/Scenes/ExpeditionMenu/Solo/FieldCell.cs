/*
 * A grid cell that stores its row and column and labels itself with them. Build creates a cell
 * from a prefab and sets its position at once. Dispose puts both indices back to -1, the value
 * used for an unset cell.
 */
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
    /// <summary>
    /// Makes sure the object has a RectTransform, so the cast in rectTransform does not give null.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
	public class FieldCell : MonoBehaviour
	{
        private RectTransform _rectTransform;
        private UnityEngine.UI.Text _indexText;

        private int _rowIndex = -1;
        private int _columnIndex = -1;
        public int rowIndex { get { return this._rowIndex; } }
        public int columnIndex { get { return this._columnIndex; } }
        /// <summary>
        /// Returns a new array on each call, so changing it does not change the cell.
        /// </summary>
        public int[] indexes { get { return new int[] { _rowIndex, _columnIndex }; } }
        

        public RectTransform rectTransform
        {
            get
            {
                if (this._rectTransform == null)
                {
                    this._rectTransform = this.transform as RectTransform;
                }
                return this._rectTransform;
            }
        }

        private UnityEngine.UI.Text indexText
        {
            get
            {
                if (this._indexText == null)
                {
                    this._indexText = this.transform.FindDeep("IndexText").GetComponent<UnityEngine.UI.Text>();
                }
                return this._indexText;
            }
        }
        
        /// <summary>
        /// The prefab must have a FieldCell on its root; the new cell is created without a parent.
        /// </summary>
        public static FieldCell Build(GameObject prefab, int rowIndex, int columnIndex)
        {
            FieldCell cell = Instantiate(prefab).GetComponent<FieldCell>();
            cell.Initialize(rowIndex, columnIndex);
            return cell;
        }

		public void Initialize(int rowIndex, int columnIndex)
		{
            this._rowIndex = rowIndex;
            this._columnIndex = columnIndex;
			// The label reads like "( 2, 3 )" for row 2, column 3.
			this.indexText.text = "( " + this._rowIndex.ToString() + ", " + this._columnIndex.ToString() + " )";
		}

		public void Dispose()
		{
            this._rowIndex = -1;
            this._columnIndex = -1;
		}
	}
}
