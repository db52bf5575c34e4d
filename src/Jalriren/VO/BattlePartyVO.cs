/*
 * Holds one player's party within a battle: its units, its position in the battle, and its join
 * and change state. Unit stats are refreshed from server join data, matched by battle_index. The
 * static helpers search every party in App.core.currentBattleVO. BattleIn stores its answer in the
 * shared static battle_in flag, so the last result stays readable without searching again.
 */
using Jalriren.Battle;
using Jalriren.Core;
using Jalriren.Util;
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
    public class BattlePartyVO
    {
        public const int CHANGE_PARTY_NONE = 0;
        public const int CHANGE_PARTY_OUT = 1;
        public const int CHANGE_PARTY_IN = 2;
        public const int IN_OUT_STATUS_NONE = 0;
        public const int IN_OUT_STATUS_OUT = 1;
        public const int IN_OUT_STATUS_IN = 2;

        /// <summary>
        /// -1 means the party has no position yet. InBattle counts only 1 and above, so both -1 and
        /// 0 are outside the battle.
        /// </summary>
        public int party_index = -1;
        public int old_party_index = -1;

        public int changeParty;
        public int player_id;
        public string player_name;
        public List<UnitVO> unitVOs;
        public static bool battle_in;
        public bool knockback;
        public int in_out_status;
        public bool bBattleJoinParty = true;

        public BattlePartyVO()
        {
            unitVOs = new List<UnitVO>();
        }
        public void init()
        {
            unitVOs.Clear();
        }
        public void UnitSortOrderAscending()
        {
            // Sorts the list in place by order, smallest first.
            unitVOs.Sort((a, b) => a.order - b.order);
        }

        /// <summary>
        /// Linear search by battle_index that returns the first match, or null.
        /// </summary>
        public UnitVO SearchUnitFromBattleIndex(int a_battle_index)
        {
            for (int i = 0; i < unitVOs.Count; i++) {

                if (unitVOs[i].battle_index == a_battle_index) {
                    return unitVOs[i];
                }
            }
            return null;
        }

		/// <summary>
		/// For each server unit, finds the local unit with the same battle_index and copies its HP,
		/// MP, SP and turn countdown. An unmatched unit is logged and skipped, and the remaining
		/// units still update. The server HP is written to both battle_real_hp and real_hp.
		/// </summary>
		public void FromBattleServerJoin(List<Battle.BattleInfo.Unit> a_units)
		{
			foreach (Battle.BattleInfo.Unit unit in a_units) {
				var battle_index = unit.battle_index;
				var unitVO = SearchUnitFromBattleIndex(battle_index);
				if (unitVO == null) {
					Utils.LogError("fromBattleServerJoin : error unit not found " + battle_index);
					continue;
				}
                unitVO.battle_real_hp = unit.real_hp;
                unitVO.real_hp = unit.real_hp;
                unitVO.real_mp = unit.real_mp;
                unitVO.sp = unit.sp;
                unitVO.until_next_turn = unit.until_next_turn;

            }
		}

		public bool InBattle()
		{
			return party_index >= 1;
		}
        /// <summary>
        /// True when no unit is alive, which includes an empty party.
        /// </summary>
        public bool IsDestruction()
        {
			foreach (UnitVO v in unitVOs) {
				if (v.alive) {
					return false;
				}
			}
			return true;

        }
		/// <summary>
		/// True when at least one unit both has hate set and is alive.
		/// </summary>
		public bool IsTargeted()
		{
			foreach (UnitVO v in unitVOs) {
				if (v.hate && v.alive) {
					return true;
				}
			}
			return false;
		}


        public static BattlePartyVO FindByPlayerId(int player_id)
		{
            foreach (var item in App.core.currentBattleVO.battle_partyVOs) {
                if (item.player_id == player_id) return item;
            }
			return null;
        }

        /// <summary>
        /// Returns the party that contains the unit with this battle_index, scanning the units of
        /// every party.
        /// </summary>
        public static BattlePartyVO FindByBattleIndex(int battle_index)
        {
            foreach (var item in App.core.currentBattleVO.battle_partyVOs) {
                foreach (var unitVO in item.unitVOs) {
                    if (unitVO.battle_index == battle_index) return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The player's own party is the one whose player_id equals App.core.playerVO.id.
        /// </summary>
        public static BattlePartyVO FindMyParty()
        {
            foreach (var item in App.core.currentBattleVO.battle_partyVOs) {
                if (item.player_id == App.core.playerVO.id) return item;
            }
            return null;
        }

        /// <summary>
        /// Recomputes and stores the static flag. It is false when the player has no party;
        /// otherwise it takes that party's InBattle result.
        /// </summary>
        public static bool BattleIn()
        {
            var myParty = FindMyParty();
            if (myParty == null)
			{
				battle_in = false;
				return battle_in;
			}
            if (myParty.InBattle())
			{
				battle_in = true;
			} else {
			
				battle_in = false;
				
			}
            return battle_in;
        }

        /// <summary>
        /// Clears action_inquiry on every unit in the player's own party. Does nothing when that
        /// party is not found.
        /// </summary>
        public static void DisableActionInquiry() {
            var my_party = FindMyParty();
            if (my_party == null) {
                return;
            }
            foreach (var unitVO in my_party.unitVOs) {
                unitVO.action_inquiry = false;
            }
        }
    }
}
