using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// One battle as the server starts it: the parties, the enemies and, once over, its result.
	/// </summary>
	public class BattleVO
	{
		public int id;
		public int matching_id;		// レイドの部屋 (ソロは0)
		public int owner_id;		// 部屋主のプレイヤーID
		public string bgm_path;
		public List<BattlePartyVO> battle_partyVOs = new List<BattlePartyVO>();
		public List<EnemyUnitVO> enemy_unitVOs = new List<EnemyUnitVO>();
		public List<UnitVO> p_active_unitVOs = new List<UnitVO>();	// 自分の出撃ユニット
		public BattleResultVO battleResultVO;				// 終了後に設定
		public ExpeditionResultVO expeditionResultVO;		// 終了後に設定
	}
}
