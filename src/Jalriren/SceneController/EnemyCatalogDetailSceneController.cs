/*
 * Shows one enemy catalog entry: its count, description, reward soul and enemy chip, and lets the
 * player claim the reward. Initilaze stores the entry, and onBeforeEnter then creates the icon
 * texture holder, fills the texts through SetData and places the chip through SetEnemyChip. When
 * the entry is rewardable, Achieved plays a stamp and then enables the claim button. The claim
 * handler asks the enemy catalog proxy for the reward and opens an EnemyCatalogRewardWindow.
 * Dispose destroys the spawned chip and texture holder when the scene quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.Util;
using Scenes.School.EnemyCatalog;

namespace Jalriren.SceneController
{
	public class EnemyCatalogDetailSceneController :SceneControllerBase
	{
		#region private member

		/// <summary>
		/// Read by every step of onBeforeEnter and by the claim handler, so Initilaze must assign
		/// it before the scene enters.
		/// </summary>
		private EnemyCatalogVO _enemyCatalogVO;

		#endregion
		#region SerializeField

		[SerializeField]
		GameObject _mainContentGO;
		[SerializeField]
		GameObject _NonTransitionGO;
		[SerializeField]
		GameObject _enemyCatalogRewardWindowPrefab;
		[SerializeField]
		GameObject _itemIconTexturesPrefab;
		ItemIconTextures _itemIconTextures;
		[SerializeField]
		GameObject _enemyChipParentGO;
		[SerializeField]
		GameObject _unknownGO;
		[SerializeField]
		Text _achieveTimeText;//達成回数
		[SerializeField]
		Text _soulNameText;
		[SerializeField]
		RawImage _soulIconImage;
		[SerializeField]
		GameObject _achieveStampGO;
		[SerializeField]
		SEContainer _achievedSE;
		[SerializeField]
		Text _totalCountText;
		[SerializeField]
		Text _requireCountText;
		[SerializeField]
		Text _desctiptionText;
		[SerializeField]
		ColorOutlinedTextButton _applyButton;
		[SerializeField]
		Material _solidColorMaterial;

		#endregion
		#region override, sealed 
		public override string explainText{ get{ return string.Empty; } }


		protected override void Awake()
		{
			base.Awake();
			this.onBeforeEnter += () =>{
				// Created before SetData runs because SetData takes the soul icons from it.
				_itemIconTextures = GameObject.Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();
				
				_achieveStampGO.SetActive(false);

				SetData();

				SetEnemyChip();

				this.onReturnButtonClickDefault = EnemyCatalogListSceneController.Load;
			};
		}
		#endregion
		#region public method

		public void Initilaze(EnemyCatalogVO enemyCatalogVO)
		{
			this._enemyCatalogVO = enemyCatalogVO;
		}

		#endregion
		#region private method

		/// <summary>
		/// Fills the texts and soul icon from _enemyCatalogVO. The count text shows term minus one,
		/// so a term of 3 displays 2.
		/// </summary>
		void SetData()
		{
			//達成回数
			_achieveTimeText.text = (_enemyCatalogVO.term -1).ToString();
			//解説文
			_desctiptionText.text = _enemyCatalogVO.description;

			// A reward code of "?" hides the reward. Any other value goes through int.Parse, so it
			// must be a numeric item code or a FormatException is thrown.
			if (_enemyCatalogVO.reward_soul_code != "?")
			{
				_soulIconImage.material = null;
				_soulIconImage.color = Color.white;
				var soulCode = int.Parse(_enemyCatalogVO.reward_soul_code);
				// The codes are checked in order and the first match picks the icon and the name.
				// If no code matches, the texture and name text keep what they already held.
				if (soulCode == App.core.gameInfoVO.sword_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(1);//刀の霊珠
					_soulNameText.text = "刀の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.spear_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(2);//槍の霊珠
					_soulNameText.text = "槍の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.axe_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(3);//斧の霊珠
					_soulNameText.text = "斧の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.bow_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(4);//弓の霊珠
					_soulNameText.text = "弓の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.magic_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(5);//術の霊珠
					_soulNameText.text = "術の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.magic_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetSoulIconTexture(6);//回復の霊珠
					_soulNameText.text = "回復の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				else if (soulCode == App.core.gameInfoVO.almighty_soul_item_code)
				{
					_soulIconImage.texture = _itemIconTextures.GetAlmightySoulIconTexture();//万能の霊珠
					_soulNameText.text = "万能の霊珠x" + _enemyCatalogVO.reward_soul_num;
				}
				
			}
			else {
				// Hidden reward: the solid colour material with a tint stands in for the icon. The
				// branch above clears both so a real icon shows normally.
				_soulIconImage.material = _solidColorMaterial;
				_soulIconImage.color = Utils.ConvertHexToColor(0xC0C0C0FF);	//グレー色
				_soulNameText.text = "？？？";
			}

			//解放数
			_totalCountText.text = _enemyCatalogVO.total.ToString();
			// For example, total 4 with require_count "10" reads "4" and "/10". require_count is a
			// string, so a "?" shows as "/?".
			_requireCountText.text = "/" + _enemyCatalogVO.require_count;

			//受け取りが可能か判定
			if(_enemyCatalogVO.rewardable)
			{
				_totalCountText.color = Color.yellow;
				// The button is disabled in both branches; only Achieved enables it, once its
				// animation ends.
				_applyButton.interactable = false;
				StartCoroutine( Achieved() );
			}
			else {
				_totalCountText.color = Color.white;
				_applyButton.interactable = false;

			}
		}
		//受け取り可能だった場合の判定描画
		IEnumerator Achieved()
		{
			// The sound and stamp come 0.5 s after entry, and the button unlocks 0.5 s later, so
			// it cannot be pressed before the stamp shows.
			yield return new WaitForSeconds(0.5f);
            _achievedSE.PlaySE();
			_achieveStampGO.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			_applyButton.interactable = true;
		}

		/// <summary>
		/// Uses the same "?" test as BuildLoadAsseBundleNameList, so the chip is read from
		/// assetBundleNameToAssetMap only when its path was queued for loading. Otherwise the
		/// unknown placeholder shows.
		/// </summary>
		void SetEnemyChip()
		{
			if(_enemyCatalogVO.require_count != "?")
			{
				var enemyChip = GameObject.Instantiate(this.assetBundleNameToAssetMap[_enemyCatalogVO.monster_chip_path] as GameObject).transform;
				// SetParent keeps the world position, so the next line moves only x to 0 under the
				// parent and leaves y and z as they are.
				enemyChip.SetParent (_enemyChipParentGO.transform);
				enemyChip.localPosition = new Vector3(0, enemyChip.localPosition.y, enemyChip.localPosition.z);
				_unknownGO.SetActive(false);
			}
			else
			{
				_unknownGO.SetActive(true);
			}

		}

		#endregion
		#region callback method
		//受け取りボタン押下時
		public void OnClickGainRewardButton()
		{
			// The callback gets the returned entry and fills the window with the same code-to-icon
			// mapping as SetData. If no code matches, the window's SetData is not called and the
			// window opens with its prefab contents.
			App.proxy.enemyCatalogProxy.GainReward(this._enemyCatalogVO,
				(enemyCatalogVO) => {

					var soulCode = int.Parse(enemyCatalogVO.reward_soul_code);
					//ウィンドウ表示
					var enemyCatalogRewardWindow = GameObject.Instantiate (_enemyCatalogRewardWindowPrefab).GetComponent<EnemyCatalogRewardWindow>();
					if (soulCode == App.core.gameInfoVO.sword_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(1), "刀の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.spear_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(2), "槍の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.axe_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(3), "斧の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.bow_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(4), "弓の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.magic_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(5), "術の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.magic_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetSoulIconTexture(6), "回復の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					else if (soulCode == App.core.gameInfoVO.almighty_soul_item_code)
					{
						enemyCatalogRewardWindow.SetData(this._itemIconTextures.GetAlmightySoulIconTexture(), "万能の霊珠x" + enemyCatalogVO.reward_soul_num);
					}
					WindowManager.OpenWithModal (enemyCatalogRewardWindow, true);
				});
		}
		#endregion


		protected override void OnQuitCompleteLocal()
		{
			Dispose ();
		}

		public override void Dispose()
		{
			foreach (Transform chip in this._enemyChipParentGO.transform) {
				GameObject.Destroy (chip.gameObject);
			}
			// The null check covers quitting before onBeforeEnter ran. Resetting the field stops a
			// second Dispose from destroying the holder again.
			if (_itemIconTextures != null) {
				GameObject.Destroy (_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
			base.Dispose ();
		}

		/// <summary>
		/// Runs before loading to queue assets. Locked entries skip the chip because SetEnemyChip
		/// shows the placeholder for them.
		/// </summary>
		public void BuildLoadAsseBundleNameList(EnemyCatalogVO enemyCatalogVO)
		{
			//解放されてない場合は画像を出さないので読み込みをやめる
			if(enemyCatalogVO.require_count != "?")
			{
				loadAssetBundleNameList.Add (enemyCatalogVO.monster_chip_path);
			}
		}
	}
}
