/*
 * Holds the result of a battle, built from a JSON response that gives the outcome, money and
 * dropped items. Experience for each unit is kept in separate records, looked up by unit id.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO {
    public class BattleResultUnitExpVO {
        public int unit_id;
        public int exp;
        public int chain_exp;

    }

    public class BattleResultVO {

        public const int RESPONE_RESULT_SUCCESS     = 1;
        public const int RESPONE_RESULT_FAIL        = 0;
        public const int RESULT_PLAYER_WON          = 1;
        public const int RESULT_PLAYER_LOST         = 2;
        public const int RESULT_PLAYER_ERROR        = -1;

        public int response_result;

        public int battle_result;

        public bool goto_home;

        public int money;

        public List<ItemVO> itemVOs;

        public List<UnitVO> unitVOs;

        public List<BattleResultUnitExpVO> unitExpVOs;

        public bool exp_chain;

        public bool is_lot;

        public int lot_timer;

        public BattleResultVO() {}
        /// <summary>
        /// A null argument returns at once and leaves every field at its default, so itemVOs stays
        /// null. "result" and "drop_items" are read without a key check. "money" is read only when
        /// present and otherwise stays 0. Each dropped item gets its index, code, name and
        /// description.
        /// </summary>
        public BattleResultVO(JsonData a_info) {
            if (a_info == null) return;

            battle_result = (int)a_info["result"];
            if (a_info.Keys.Contains("money")) {
                money = (int)a_info["money"];
            }
            var dropItems = a_info["drop_items"];
            itemVOs = new List<ItemVO>();
            for (int i = 0; i < dropItems.Count; i++) {
                var item = dropItems[i];
                var itemVO = new ItemVO();
                itemVO.item_index = (int)item["item_index"];
                itemVO.code = (int)item["code"];
                itemVO.name = (string)item["name"];
                itemVO.description = (string)item["description"];
                itemVOs.Add(itemVO);
            }
        }
        /// <summary>
        /// Linear search by unit id. The JSON constructor does not fill unitExpVOs, so it has to be
        /// assigned before this is called.
        /// </summary>
        public BattleResultUnitExpVO FindUnitExp(int unit_id) {
            foreach (var v in unitExpVOs) {
                if (v.unit_id == unit_id) return v;
            }
            return null;
        }
    }
}
