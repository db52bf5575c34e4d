using Jalriren.VO;

namespace Jalriren.VO {
	public class GachaVO
	{

		public const int GACHA_KIND_SILVER = 1;// 通常ガチャ
		public const int GACHA_KIND_GOLD = 2;// ゴールドガチャ
		/// <summary>
		/// The friend kind is 101, not 3, so kinds cannot be treated as an index range.
		/// </summary>
		public const int GACHA_KIND_FRIEND = 101;// 馬でつくれ(友情ガチャ)

		/// <summary>
		/// フレンドポイントを使用してガチャを回すときに指定する値
		/// </summary>
		public const int USE_FRIEND_GACHA_POINT_ONCE = 200;

		/// <summary>
		/// フレンドガチャは10連のみのため
		/// </summary>
		public const int FRIEND_GACHA_CHAIN_MAX = 10;

		//data_urlに指定するlvガチャID
		public int id;

		//data_urlに指定するシナリオコード　とりあえずCとかで
		public int code;

		
		//data_urlに指定するガチャの種別(通常、レア、ランク、友情をint値に変換したもの）
		public int kind;
		
		/// <summary>
		/// 仕事
		/// </summary>
		public string job_name;
		
		/// <summary>
		/// ユニット
		/// </summary>
		public UnitVO unitVO;
		
		/// <summary>
		/// 新規フラグ
		/// </summary>
		public bool		is_new;
		
		/// <summary>
		/// スペシャルフラグ
		/// </summary>
		public bool		is_special;
		
		/// <summary>
		/// レートアップ対象
		/// </summary>
		public bool		is_rate_up;

		/// <summary>
		/// 確率計算用ウエート値
		/// </summary>
		public int		weight;

		/// <summary>
		/// 出現確率
		/// </summary>
		public float		probability;

		/// <summary>
		/// ジョブイメージマスター顔ファイル名
		/// </summary>
		public string face_name;

		/// <summary>
		/// ジョブイメージマスター
		/// </summary>
		private JobImageMastersVO _jobImageMaster;


		/// <summary>
		/// Loads the image master once unless reload is true; call it with reload after changing
		/// face_name.
		/// </summary>
		public void setJobImageMaster( bool reload = false){
			if(reload||_jobImageMaster == null){
				_jobImageMaster = JobImageMastersVO.FindBy( this.face_name);
			}
		}

		/// <summary>
		/// ファイル名で指定する顔（召喚用
		/// </summary>
		public string face_summon_image_path
		{
			get {
				// Lazy lookup; if face_name has no match, the getter below throws.
				if(_jobImageMaster == null){
					_jobImageMaster = JobImageMastersVO.FindBy( this.face_name);
				}
				return _jobImageMaster.face_summon_image_path;
			}
		}

		/// <summary>
		/// ファイル名で指定する顔（紙用
		/// </summary>
		public string face_paper_image_path
		{
			get {
				if(_jobImageMaster == null){
					_jobImageMaster = JobImageMastersVO.FindBy( this.face_name);
				}
				return _jobImageMaster.face_paper_image_path;
			}
		}
	}
}
