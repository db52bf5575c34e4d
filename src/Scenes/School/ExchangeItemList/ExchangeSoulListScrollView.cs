/*
 * Feeds the exchange item list to the table view, with one fixed row height.
 */
using System.Collections.Generic;

using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

using Scenes.School.Exchange;

namespace Scenes.School.ExchangeItemList
{
    public class ExchangeSoulListScrollView : TableViewController<ExchangeItemVO>
    {
        /// <summary>
        /// Used for every row regardless of index; set in the inspector.
        /// </summary>
        [SerializeField]
        private float _cellHeightAtIndex = 108f;
    
        public void Init(List<ExchangeItemVO> vos)
        {
            tableData = vos;
            UpdateContents();
        }
    
        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
