/*
 * Feeds friend-candidate VOs to the generic table view, where every row has the same inspector-set
 * height.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Result
{
    public class FriendCandidatesScrollView : TableViewController<FriendCandidatesListItemVO>
    {
        [SerializeField]
        float _cellHeightAtIndex = 118f;

        /// <summary>
        /// Replaces the table's data and rebuilds the visible cells.
        /// </summary>
        public void Init(List<FriendCandidatesListItemVO> vos)
        {
            tableData = vos;
            UpdateContents();
        }
        
        protected override float CellHeightAtIndex(int index) { return _cellHeightAtIndex; }
    }
}
