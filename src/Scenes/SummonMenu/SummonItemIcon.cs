/*
 * Shows one revealed item in the item summon results: an envelope icon that a popup tween swaps
 * for the item icon. SetData stores the result item, wires the button to the caller's handler and
 * fills in the icon and envelope sprites. Popup builds the reveal tween that the results scene
 * chains, and Dispose drops the listeners and destroys the object. SetData must run before Popup,
 * because the popup's begin handler plays a sound through the SEContainer that SetData finds.
 */
using UnityEngine;
using Jalriren.VO;
using UnityEngine.UI;
using Scenes.ExpeditionMenu.Solo;
using Jalriren.Sound;
using Jalriren.UI;
using System;

namespace Scenes.SummonMenu
{
	namespace Item
	{
		public class SummonItemIcon : MonoBehaviour
		{
			private GachaResultItemVO _gachaResultItemVO;
			[SerializeField] private Button _button;
			[SerializeField] private GameObject _envelopIconGO;
			[SerializeField] private GameObject _itemIconGO;
			[SerializeField] private Image _envelopIconImage;
			[SerializeField] private ItemIcon _itemIcon;
			[SerializeField] private GameObject _appearEffectGO;
			[SerializeField] private GameObject _newCherryGO;
			private SEContainer _seContainer;
			public bool _openWindowFlg;

			public GachaResultItemVO gachaResultItemVO { get { return _gachaResultItemVO; } }
			public bool openWindowFlg { get { return _openWindowFlg; } }

			public void SetData(GachaResultItemVO gachaResultItemVO, bool openWindowFlg, ItemIconTextures itemIconTextures, 
								Action<GachaResultItemVO> onClick, PopupRewardTextures popupRewardTextures)
			{
				_gachaResultItemVO = gachaResultItemVO;
				_openWindowFlg = openWindowFlg;
				// A listener is added on every SetData call, and listeners are removed only in
				// Dispose.
				_button.onClick.AddListener(() => 
				{
					onClick(gachaResultItemVO);
				});
				_itemIcon.SetItemIcon(gachaResultItemVO.itemVO, itemIconTextures);
				_envelopIconImage.sprite = popupRewardTextures.GetEnvelopeIconTexture(gachaResultItemVO.itemVO.rarity);
				_seContainer = GetComponent<SEContainer>();
			}

			public GoTweenChain Popup()
			{
				var popupTween = new GoTweenChain();
				popupTween.setOnBeginHandler((tween) => _seContainer.PlaySE());

				GoTweenConfig effectScaleConfig = new GoTweenConfig();
				// The effect grows to 1.5 over 0.3 seconds. The flow below then starts three
				// 0.25-second tweens together: the effect and the envelope shrink to 0, and the
				// item icon grows to 1.
				effectScaleConfig.vector3Prop("localScale", new Vector3(1.5f, 1.5f, 1f));
				effectScaleConfig.setEaseType(GoEaseType.CubicOut);
				popupTween.append(Go.to(_appearEffectGO.transform, 0.3f, effectScaleConfig));

				GoTweenFlow tweenFlow = new GoTweenFlow();
				tweenFlow.insert(0, _appearEffectGO.transform.scaleTo(0.25f, 0.0f));
				tweenFlow.insert(0, _envelopIconGO.transform.scaleTo(0.25f, 0.0f));
				tweenFlow.insert(0, _itemIconGO.transform.scaleTo(0.25f, 1.0f));
				// Hidden as soon as the tween is built, not when it plays.
				_newCherryGO.SetActive(false);

				popupTween.append(tweenFlow);
				return popupTween;
			}

			public void Dispose()
			{
				_seContainer = null;
				_gachaResultItemVO = null;
				_button.onClick.RemoveAllListeners();
				Destroy(gameObject);
			}
		}
	}
}
