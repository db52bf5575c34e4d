/*
 * Fills a skill item's panel: name and icon come from the item, and the skill fields come from its
 * active ability master record. When no master record is found, an error is logged and the skill
 * fields keep whatever they showed before.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ItemMenu.List.Window
{
	//スキルアイテム情報
	public class SkillItemInfo : MonoBehaviour
	{
		//アイテム名
		[SerializeField] private Text itemName;

		//アイテムアイコン
		[SerializeField] private ItemIcon itemIcon;

		//装備属性アイコンコンポーネント
		[SerializeField]
		AttributeIconsComplex attrIcons;

		//技/術フィールド
		[SerializeField]
		private Image skillBg;

		[SerializeField]
		private Text skillTypeName;
		
		[SerializeField]
		private Text effectName;
		
		[SerializeField]
		private Text targetName;
		
		[SerializeField]
		private Text mp;
		
		[SerializeField]
		private Text recast;
		
		[SerializeField]
		private Text weaponCondition;
		
		[SerializeField]
		private Text description;



		/// <summary>
		/// Item fields are set before the master lookup, so name and icon still show when the skill
		/// part fails.
		/// </summary>
		public void SetData( ItemVO itemVO , ItemIconTextures itemIconTextures )
		{
			SetItemInfo( itemVO , itemIconTextures );

			SetSkillInfo( itemVO );
		}

		
		private void SetItemInfo( ItemVO itemVO , ItemIconTextures itemIconTextures )
		{
			itemName.text = itemVO.name;

			itemIcon.SetItemIcon( itemVO , itemIconTextures );
		}


		private void SetSkillInfo( ItemVO itemVO )
		{
			//アクティブスキルのマスタを取得
			ActiveAbilityMasterVO activeAbilityMaster = itemVO.GetActiveAbilityMasterVO();

			if ( activeAbilityMaster != null )
			{
				// The target text is looked up with target_kind as an index into
				// ActiveAbilityDef.kind_target, so that value must be within its range.
				SetSkillInfoFromMasterVO( activeAbilityMaster );
			}
            else
            {
                // Logs the item's active_ability_code so the missing master record can be found.
                Debug.logger.LogError( "Error" , "[SkillItemDetailWindow.SetAttr] not found ActiveAbilityMasterVO, active_ability_code:" + itemVO.active_ability_code );
            }
		}


		//アクティブスキルマスタVO情報からセット
		private void SetSkillInfoFromMasterVO( ActiveAbilityMasterVO masterVO )
		{
			//スキル属性
			attrIcons.SetAttr( masterVO.bonus1_attrs , masterVO.bonus2_attrs );

			//效果
			effectName.text = ( ActiveAbilityDef.ability_kind_label( masterVO.ability_kind ) );

			//対象
			targetName.text = ActiveAbilityDef.kind_target[ masterVO.target_kind ];

			//MP
			mp.text = ( masterVO.mp.ToString() );

			//再使用時間
			recast.text = ( masterVO.recast_sec.ToString() + "秒" );

			//要装備
			weaponCondition.text = ( ActiveAbilityDef.GetEquipmentType( masterVO.equipment_type ) );

			//技/術
			SetSkillType( masterVO.magic_flg );
			
			//説明
			description.text = ( masterVO.description );
		}

		//技/術
		private void SetSkillType( bool magic_flg )
		{
			// magic_flg picks one of two label texts and a matching pair of fixed text and
			// background colors. Both branches set all three, so a reused panel never keeps the
			// other type's look.
			if ( magic_flg )			//術
			{
				skillTypeName.text = "術";
				skillTypeName.color = new Color32( 218 , 175 , 233 , 255 );
				skillBg.color = new Color32( 151 , 59 , 182 , 255 );
			}
			else						//技
			{
				skillTypeName.text = "技";
				skillTypeName.color = new Color32( 255 , 139 , 139 , 255 );
				skillBg.color = new Color32( 199 , 58 , 46 , 255 );
			}
		}
	}
}
