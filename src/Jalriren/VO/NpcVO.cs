/*
 * Plain data for one map NPC; npc_type takes one of the NPC_TYPE values and code is compared
 * against the NPC_CODE values. The type values are not contiguous (1 to 3, 8 to 10, and 99), so
 * any range check on them has to account for the gaps.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class NpcVO
	{
		public const int NPC_TYPE_SHOP  = 1;
		public const int NPC_TYPE_QUEST = 2;
		public const int NPC_TYPE_GUILD = 3;
		public const int NPC_TYPE_GROUP_CHAT = 8;
		public const int NPC_TYPE_MARKET = 9;
		public const int NPC_TYPE_SAVEPOINT = 10;
		public const int NPC_TYPE_OTHER = 99;

        /// <summary>
        /// These values are compared with code, not with npc_type.
        /// </summary>
        public const int NPC_CODE_EXCHANGE_ITEM = 104;
        public const int NPC_CODE_EXCHANGE_SOUL = 106;
        public const int NPC_CODE_EQUIPMENT_SHOP = 103;

		public	int		id;
		public	int		code;
		public	bool	add_new;
		public	int		npc_type;
		public	string	name;
		public	string	swf_path;
		public	Vector2	position;
		public	int		direction;
		public	string	message;
		public	bool	has_quests;
		public	bool	talk_npc;
		public	bool	any_scenario;
		public	int		from_scenario_code;
		public	int		to_scenario_code;
	}
}
