/*
 * Holds a party's id, flags and slot list, where each slot is a string-to-int dictionary, and
 * counts the filled slots.
 */
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO
{
	public class PartyVO
	{
        public const int MAX_PARTY_MEMBER = 5;
        public const int MAX_RAID_PARTY_MEMBER = 3;

        public int id;
        public bool current;
        public int index;
        public int support_unit_id;

        public List<Dictionary<string, int>> unit_info = new List<Dictionary<string, int>>();

        /// <summary>
        /// Counts only entries that have a "unit_id" key, so slot dictionaries without that key are
        /// skipped; e.g. three slots with one missing the key give 2, and an empty list gives 0.
        /// </summary>
        public int GetUnitNum()
        {
            int num = 0;
            foreach(Dictionary<string, int> unit_info_one in this.unit_info) {
                if(unit_info_one.ContainsKey("unit_id") == true) {
                    num = num + 1;
                }
            }
            return num;
        }
	}
}
