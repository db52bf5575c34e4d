/*
 * Inventory bag with its capacity counts and its list of items.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
    public class BagVO {
        public int real_limit_quantity;
        public int free_space;
        public int used_space;

        public List<ItemVO> itemVOs = new List<ItemVO>();

        /// <summary>
        /// Linear scan that returns the first item whose code matches, or null if none does.
        /// </summary>
        public ItemVO Search(int a_code) {
            foreach (ItemVO v in itemVOs) {
                if (a_code == v.code) {
                    return v;
                }
            }
            return null;
        }
    }
}
