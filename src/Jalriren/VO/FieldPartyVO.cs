/*
 * Defines a party slot entry and the field data bound to an area instance, including the info and
 * command channel names built from the field string and the channel label shown with the map name.
 */
using System.Collections.Generic;
using LitJson;

using Jalriren.VO;
using Jalriren.Core;

/// <summary>
/// Declared outside the Jalriren.VO namespace, so code reaches it without that using.
/// </summary>
public class FieldPartyVO {

	/// <summary>
	/// true:レンタルユニット false:レンタルユニット以外のなにか
	/// </summary>
	public bool is_rental_unit;
	/// <summary>
	/// ユニット情報
	/// </summary>
	public UnitVO unit_vo;

}

namespace Jalriren.VO
{
	/// <summary>
	/// Area、Instanceに紐づくフィールドのVO
	/// </summary>
	public class FieldVO
	{
		public int id;
		public int area_id;
		private string _infoCh;
		public string infoCh {
			get { return _infoCh; }
		}
		private string _cmdCh;
		public string cmdCh {
			get { return _cmdCh; }
		}

		private string _field_string;
		public string field_string {
			get { return _field_string; }
			// Builds both channel names from the new value, so "12" gives "/field/12/info" and
			// "/field/12/command"; until this runs, both stay null.
			set {
				_field_string = value;
				_infoCh = "/field/" + _field_string.ToString() + "/info";
				_cmdCh = "/field/" + _field_string.ToString() + "/command";
			}
		}

		public int instance_id;

		public int code;
		public string map_name;
		public string map_name_with_ch
		{
			get	{
				// Reads the current area from App.core, so the result depends on global state:
				// with instance_num 3 and instance_id 2 it gives map_name + " Ch:2".
				string value = map_name;

				//エリア作成数が1の場合Ch0なので表記する必要なし
				if(App.core.currentAreaVO.instance_num != 1){
					value = map_name + " Ch:" + instance_id.ToString();
				}

				return value;
			}
		}
		public string ch_str
		{
			get	{
				return "Ch:" + instance_id.ToString();
			}
		}

		public bool invalid
		{
			get	{
				// Any instance id of 0 or below counts as invalid.
				return instance_id <= 0;
			}
		}

		public int map_effect;
		public string battle_bg_config;
		public int camping_difficulty;
		public int encount_ratio;
		public string info;
		public int fog_r;
		public int fog_g;
		public int fog_b;
		public int fog_a;
		public int fog_distance;
		public bool mini_map_flg;
		public bool town_field;
		public bool boss_field;
		public bool solo_field;

		/// <summary>
		/// Urlの"/assets/field/1/battle_bg"
		/// </summary>
		public string dir_path;
		/// <summary>
		/// Urlの"/assets/field/1/tactics"
		/// </summary>
		public string battle_json_path;
		public string bgm_path;
		public string env_path;

		public List<string> enemy_names = new List<string>();

		// 拠点
		public List<FieldMigrationPointVO> migration_points;
		public List<NpcVO> npcs;
		public TownVO town;
		public JsonData bosses;
		public List<MiningVO> minings = new List<MiningVO>();
		public List<FishingVO> fishings = new List<FishingVO>();

		public List<EnemyPopVO> enemy_pops = new List<EnemyPopVO>();


		/// <summary>
		/// 個人の拠点用フィールド情報を作成
		/// </summary>
		public void BuildHome()
		{
			// Sets only code and the three paths for the home field; field_string, ids and lists
			// are left as they are, so the channel names do not change.
			code = 90;
			bgm_path = "/assets/sound/bgm/kagura_home.swf";
			env_path = string.Empty;
			dir_path = "/assets/field/90";
		}
	}
}
