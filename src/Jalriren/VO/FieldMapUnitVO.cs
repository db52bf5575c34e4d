/*
 * Wraps a UnitVO for the field map, exposing its identity through pass-through getters and its HP
 * and MP as reactive properties. IsDead is derived from Hp, so setting Hp.Value to 0 or below
 * turns it true.
 */
using UnityEngine;
using UniRx;

using Jalriren.VO;
using Jalriren.SwfMovieClip;
using Jalriren.Core;

namespace Jalriren.VO
{
	public class FieldMapUnitVO {

		private UnitVO unitVO{get;set;}

		public int id
		{
			get	{
				return unitVO.id;
			}
		}

		public string name
		{
			get	{
				return unitVO.name;
			}
		}

		public ReactiveProperty<int> Hp {get; private set;}
		public ReactiveProperty<int> Mp {get; private set;}

		public int maxHp {get; private set;}
		public int maxMp {get; private set;}

		public Texture2D faceTexture {get; private set;}

		public MovieClipAsset chipAsset {get; private set;}

		public ReadOnlyReactiveProperty<bool> IsDead { get; private set;}

		/// <summary>
		/// 契約したプレイヤーのキャラクターの場合はtrue,それ以外はfalseを返却
		/// </summary>
		public bool isPlayerUnit
		{
			get	{
				return unitVO.player_unit_flg;
			}
		}

		public int job_kind
		{
			get {
				// Only this getter guards against a null unitVO, returning 0; the others read it
				// directly.
				if(unitVO == null){
					return 0;
				}
				return unitVO.job_kind;
			}
		}

		/// <summary>
		/// パーティを組んだ際の、パーティ内でのインデックスを返却する
		/// </summary>
		/// <value>パーティ内でのインデックス（0始まり） or 契約キャラクターであること、パーティを組んでいることを満しているいない場合は-1.</value>
		public int currentPartyIndex
		{
			get {
				return unitVO.current_party_index;
			}
		}

		public FieldMapUnitVO(UnitVO unitVO, Texture2D faceTexture, MovieClipAsset chipAsset)
		{
			this.unitVO = unitVO;

			// Max values are copied once here, so later changes to the UnitVO do not reach maxHp
			// or maxMp, and Hp and Mp start from real_hp and real_mp.
			maxHp = unitVO.max_hp;
			maxMp = unitVO.max_mp;

			Hp = new ReactiveProperty<int>(unitVO.real_hp);
			Mp = new ReactiveProperty<int>(unitVO.real_mp);

			IsDead = Hp.Select<int, bool>(hp => hp <= 0).ToReadOnlyReactiveProperty<bool>();

			this.faceTexture = faceTexture;
			this.chipAsset = chipAsset;
		}
	}
}
