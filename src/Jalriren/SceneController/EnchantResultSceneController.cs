/*
 * Scene that shows the result text of an enchant. It builds the text from the result's description
 * in Initialize, and its return button goes back to the enchant target equipment list.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Enum;

using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class EnchantResultSceneController : SceneControllerBase
	{
		// ====================================
		// property
		// ====================================
		public override string sceneName
		{
			get
			{
				return "EnchantResult";
			}
		}

		// ====================================
		// Member variables
		// ====================================

		private EnchantInfoVO _enchantInfoVO;

		private Text _resultText;

		protected override void Awake ()
		{
			base.Awake ();

			// The result text is found by name when the scene wakes, so it exists before
			// Initialize writes to it.
			_resultText = this.FindDeep ("ResultText", true).GetComponent<Text> ();

			// 「持ち物に戻る」ボタンが押された時のデフォルト処理
			onReturnButtonClickDefault += () =>
			{
				// This handler is added with +=, so it runs in addition to any handler already
				// set.
				SceneLoader.Instance.LoadSceneAsync("EnchantTargetEquipmentList");
			};
		}

		public void Initialize(EquipmentVO equipmentVO, EnchantInfoVO enchantInfoVO)
		{
			_enchantInfoVO = enchantInfoVO;
			// A fixed heading and a line break come before the description.
			_resultText.text = "付呪結果：\n" + _enchantInfoVO.description;
		}



		public override void Dispose()
		{
			// The result reference is dropped before the base cleanup runs.
			_enchantInfoVO = null;

			base.Dispose();
		}
	}
}
