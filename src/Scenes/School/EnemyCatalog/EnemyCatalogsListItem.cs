/*
 * One row of the enemy catalog list. SetData fills the texts, the "!" marker and the icon tint
 * from an entry, and a tap passes that entry to onButtonClick. Dispose drops the entry and
 * destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Util;

namespace Scenes.School.EnemyCatalog
{
	public class EnemyCatalogsListItem : MonoBehaviour
	{
		#region private member
		EnemyCatalogVO _enemyCatalogVO;

		#endregion

		#region delegate property
		/// <summary>
		/// Assigned by the list scene. While it is null, taps do nothing.
		/// </summary>
		public Action<EnemyCatalogVO> onButtonClick;
		#endregion
		#region SerializeField
		[SerializeField]
		Material _solidColorMaterial;
		[SerializeField]
		RawImage _iconImage;
		[SerializeField]
		GameObject _exclamationGO;//可能を示す「！」
		[SerializeField]
		RawImage _smallImage;
		[SerializeField]
		Text _termText;
		[SerializeField]
		Text _totalCountText;
		[SerializeField]
		Text _requireCountText;
		[SerializeField]
		Button _button;
		#endregion
		#region immplement from MonoBehaviour



		void Awake()
		{
			//タップ時のイベントを設定
			this._button.onClick.AddListener(() => {
				// Taps are ignored until SetData supplies an entry, and again after Dispose clears
				// it.
				if(this._enemyCatalogVO != null)
				{
					if(onButtonClick != null)
					{
						onButtonClick(this._enemyCatalogVO);
					}
				}

			});

		}

		#endregion
		#region public method

		public void SetData(EnemyCatalogVO enemyCatalogVO, Texture2D smallTex)
		{
			this._enemyCatalogVO = enemyCatalogVO;
			this._smallImage.texture = smallTex;
			this._termText.text = _enemyCatalogVO.term.ToString();
			this._totalCountText.text = _enemyCatalogVO.total.ToString();
			this._requireCountText.text = "/" + _enemyCatalogVO.require_count;

			//受け取りが可能かどうか（!で判定）
			if(this._enemyCatalogVO.completed)
			{
				// The marker and the yellow total follow completed, not rewardable.
				this._exclamationGO.SetActive (true);
				this._totalCountText.color = Color.yellow;
			}
			else {
				this._exclamationGO.SetActive (false);
				this._totalCountText.color = Color.white;
			}

			//未開放の場合は「？」
			if(_enemyCatalogVO.require_count == "?")
			{
				// Locked entries (require_count "?") get the solid colour material and a tint. The
				// else branch resets both to a plain white icon.
				_iconImage.material = _solidColorMaterial;
				_iconImage.color = Utils.ConvertHexToColor(0xC0C0C0FF);	//グレー色

			}
			else {
				_iconImage.material = null;
				_iconImage.color = Color.white;
			}
		}

		public void Dispose()
		{
			this._enemyCatalogVO = null;
			GameObject.Destroy (this.gameObject);
		}
		#endregion
	}

}
