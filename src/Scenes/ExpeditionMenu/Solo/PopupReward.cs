/*
 * Fills one reward row from a SoloBattleRewardVO.Reward: the envelope sprite by rarity from
 * PopupRewardTextures, a display name by kind, and the count written as "x" followed by num.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using static Jalriren.VO.SoloBattleRewardVO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
	/// <summary>
	/// One reward row of the field menu: the envelope of its rarity, what it is and how many.
	/// </summary>
	public class PopupReward : MonoBehaviour
	{
		[SerializeField]
		private Image _envelopeIcon;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _numText;

		public void Initialize(Reward reward, PopupRewardTextures textures)
		{
			_envelopeIcon.sprite = textures.GetEnvelopeIconTexture(reward.rarity);
			_nameText.text = NameOf(reward);
			_numText.text = "x" + reward.num;
		}

		private static string NameOf(Reward reward)
		{
			switch (reward.kind)
			{
				case Kind.soul:
					// Souls are named through the inventory proxy. Items take the name of the
					// first bag item with the same code, or a generic label if the bag is not
					// loaded or has no match.
					return App.proxy.inventoryProxy.GetSoulName(reward.code);
				case Kind.item:
					ItemVO itemVO = App.core.bagVO == null ? null : App.core.bagVO.itemVOs.FirstOrDefault(i => i.code == reward.code);
					return itemVO == null ? "アイテム" : itemVO.name;
				case Kind.exp:
					return "経験値";
				// Every other kind, money included, is shown as money.
				default:
					return "お金";
			}
		}
	}
}
