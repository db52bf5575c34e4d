using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// An ability icon with its frame and target mark.
	/// </summary>
	public class SkillIcon : MonoBehaviour
	{
		[SerializeField]
		private RawImage _icon;
		[SerializeField]
		private RawImage _frame;
		[SerializeField]
		private RawImage _targetKind;
		[SerializeField]
		private Text _level;

		public ActiveAbilityVO activeAbilityVO { get; private set; }

		public void SetData(ActiveAbilityVO vo, Texture2D iconTexture, SkillIconAsset asset)
		{
			activeAbilityVO = vo;
			_icon.texture = iconTexture;
			_frame.texture = asset != null ? asset.GetFrame(vo) : null;
			_targetKind.texture = asset != null ? asset.GetTargetKind(vo) : null;
			_level.text = vo != null ? vo.level_label : "";
		}

		/// <summary>
		/// Null restores the normal look; a grey material marks an ability the unit cannot equip.
		/// </summary>
		public void SetMaterial(Material material)
		{
			_icon.material = material;
			_frame.material = material;
			_targetKind.material = material;
		}
	}
}
