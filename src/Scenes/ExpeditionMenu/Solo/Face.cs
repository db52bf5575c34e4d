/*
 * Shows one field unit's face, name, job frame colour and HP and MP gauges, and keeps them
 * updated. Child objects are found by name on first use and cached in the backing fields.
 * Initialize draws the current values once, then subscribes to the unit's Hp and Mp streams so
 * each new value redraws the matching gauge and text.
 */
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

namespace Scenes.ExpeditionMenu.Solo
{
	public class Face : MonoBehaviour
	{
		GameObject _hpGaugeGO;
		GameObject _mpGaugeGO;
		Text _charNameText;
		Text _hpText;
		Text _mpText;
		Image _faceImage;
		Image _frameImage;

		GameObject hpGaugeGO {
			get{
				if(_hpGaugeGO == null){
					_hpGaugeGO = this.FindDeep ("HpGauge");
				}
				return _hpGaugeGO;
			}
		}

		GameObject mpGaugeGO {
			get{
				if(_mpGaugeGO == null){
					_mpGaugeGO = this.FindDeep ("MpGauge");
				}
				return _mpGaugeGO;
			}
		}

		Text charNameText {
			get{
				if(_charNameText == null){
					_charNameText = this.FindDeep ("CharNameText").GetComponent<Text>();
				}
				return _charNameText;
			}
		}

		Text hpText {
			get{
				if(_hpText == null){
					_hpText = this.FindDeep ("HpText").GetComponent<Text>();
				}
				return _hpText;
			}
		}

		Text mpText {
			get{
				if(_mpText == null){
					_mpText = this.FindDeep ("MpText").GetComponent<Text>();
				}
				return _mpText;
			}
		}

		Image faceImage {
			get{
				if(_faceImage == null){
					_faceImage = this.FindDeep ("UnitFaceIcon").FindDeep ("IconImage").GetComponent<Image>();
				}
				return _faceImage;
			}
		}

		Image frameImage {
			get{
				if(_frameImage == null){
					_frameImage = this.FindDeep ("UnitFaceIcon").FindDeep ("Frame").GetComponent<Image>();
				}
				return _frameImage;
			}
		}

		FieldMapUnitVO _fieldMapUnitVO;

		public void Initialize(FieldMapUnitVO fieldMapUnitVO)
		{
			this._fieldMapUnitVO = fieldMapUnitVO;
			var tex = this._fieldMapUnitVO.faceTexture;
			// The sprite covers the whole texture, with its pivot at the centre.
			this.faceImage.sprite = Sprite.Create(
				tex,
				new Rect( Vector2.zero , new Vector2(tex.width, tex.height)),
				new Vector2(0.5f, 0.5f)	
			) ;

			// job_kind is used directly as an index into the job colour table.
			this.frameImage.color = UIConstValues.COLOR_JOB[fieldMapUnitVO.job_kind];

			this.charNameText.text = fieldMapUnitVO.name;

			this.UpdateHp(this._fieldMapUnitVO.Hp.Value);
			this.UpdateMp(this._fieldMapUnitVO.Mp.Value);
			this._fieldMapUnitVO.Hp.Subscribe((hp) => { this.UpdateHp(hp);});
			this._fieldMapUnitVO.Mp.Subscribe((mp) => { this.UpdateMp(mp);});
		}

		private void UpdateHp(int hp)
		{
			// Casting to float keeps the fraction; for example 30 HP of 120 fills 0.25, where
			// integer division would give 0.
			this.hpGaugeGO.GetComponent<Image>().fillAmount = (float)hp / (float)this._fieldMapUnitVO.maxHp;
			this.hpText.text = hp.ToString ();
			// At zero HP or below, both the HP text and the face are recoloured; otherwise both
			// return to white.
			if(hp <= 0){
				hpText.color = Utils.ConvertHexToColor(0xFF414EFF);
				faceImage.color = Utils.ConvertHexToColor(0x4C4C4CFF);
			}else{
				hpText.color = Color.white;
				faceImage.color = Color.white;
			}
		}

		private void UpdateMp(int mp)
		{
			float fillAmount = (float)mp / (float)this._fieldMapUnitVO.maxMp;
			this.mpGaugeGO.GetComponent<Image>().fillAmount = fillAmount;
			this.mpText.text = mp.ToString ();

			// Below a quarter, for example 20 MP of 100 (0.2), the MP text is recoloured.
			if(fillAmount < 0.25f){
				mpText.color = Utils.ConvertHexToColor(0xFF414EFF);
			}
		}
	}
}
