using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Confirms removing the last enchantment of a piece of equipment, shown with its wearer (if any). The
	/// web API has no disenchant call, so the removal is applied to the client's EquipmentVO; the result
	/// window then leads back to the disenchant list.
	/// </summary>
	public class BeforeDisenchantSceneController : SceneControllerBase
	{
		[SerializeField]
		private GameObject _equipmentIconTexturesPrefab;
		[SerializeField]
		private GameObject _disenchantResultWindowPrefab;
		[SerializeField]
		private EquipmentInfoGameObject _equipmentInfo;
		[SerializeField]
		private RawImage _equippingUnitIcon;
		[SerializeField]
		private Text _enchantsText;
		[SerializeField]
		private Button _disenchantButton;

		private EquipmentIconTextures _equipmentIconTextures;
		private EquipmentVO _equipmentVO;
		private UnitVO _unitVO;

		public override string sceneName
		{
			get { return "BeforeDisenchant"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("DisenchantTargetEquipmentList", controller =>
				{
					(controller as DisenchantTargetEquipmentListSceneController).BuildLoadAsseBundleNameList();
				});
			};
		}

		/// <summary>
		/// Queues the wearer's face icon; called only when there is a wearer.
		/// </summary>
		public void BuildLoadAsseBundleNameList(string faceIconPath)
		{
			loadAssetBundleNameList.Add(faceIconPath);
		}

		/// <summary>
		/// The equipment as just read from the server and its wearer, null when nobody wears it.
		/// </summary>
		public void Initialize(EquipmentVO equipmentVO, UnitVO unitVO)
		{
			_equipmentVO = equipmentVO;
			_unitVO = unitVO;
			if (_equipmentIconTextures == null)
			{
				_equipmentIconTextures = Instantiate(_equipmentIconTexturesPrefab).GetComponent<EquipmentIconTextures>();
			}
			_equipmentInfo.SetData(equipmentVO, _equipmentIconTextures);
			Texture2D unitTexture = WearerTexture();
			_equippingUnitIcon.texture = unitTexture;
			_equippingUnitIcon.enabled = unitTexture != null;
			List<string> enchants = new List<string>();
			if (equipmentVO.enchant_infoVOs != null)
			{
				equipmentVO.enchant_infoVOs.ForEach(info => enchants.Add(info.description));
			}
			_enchantsText.text = string.Join("\n", enchants.ToArray());
			_disenchantButton.interactable = equipmentVO.enchant_count > 0 && enchants.Count > 0;
		}

		public void OnClickDisenchantButton()
		{
			if (_equipmentVO == null || _equipmentVO.enchant_infoVOs == null || _equipmentVO.enchant_infoVOs.Count == 0)
			{
				return;
			}
			EquipmentVO equipmentVO = _equipmentVO;
			WindowManager.OpenWithModal(YesNoWindow.Build("確認", "付呪を解除しますか？", () =>
			{
				App.proxy.enchantProxy.Disenchant(equipmentVO, (afterEquipmentVO, removed) =>
				{
					var window = Instantiate(_disenchantResultWindowPrefab).GetComponent<DisenchantResultWindow>();
					window.Initialize(equipmentVO, afterEquipmentVO, removed, _equipmentIconTextures, WearerTexture());
					WindowManager.OpenWithModal(window, true);
				});
			}), true);
		}

		private Texture2D WearerTexture()
		{
			return _unitVO == null ? null : FindAsset<Texture2D>(_unitVO.face_icon_image_path);
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			if (_equipmentIconTextures != null)
			{
				Destroy(_equipmentIconTextures.gameObject);
				_equipmentIconTextures = null;
			}
			base.Dispose();
		}
	}
}
