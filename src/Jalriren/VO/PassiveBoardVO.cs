/*
 * Describes paging and slot counts for a passive board and owns its list of PassiveTreeVO panels.
 * The list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Jalriren.VO
{
    public class PassiveBoardVO
    {
        public int current_page; //現在のページ
        public int max_page; //最大ページ
        public int free_slot; //ステータス装備可能数
        public int max_slot; //装備できるステータスの最大数
        public int reset_item_count; //リセットの消費アイテム
        public List<PassiveTreeVO> passiveTreeVOs = new List<PassiveTreeVO>();
    }
}
