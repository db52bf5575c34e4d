using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Confirms removing a member from the raid lobby. No web API call exists for it, so a confirm removes
	/// the member from the current room's player list, which the lobby redraws from.
	/// </summary>
	public class KickWindow : WindowBase
	{
		[SerializeField]
		private RawImage _faceIcon;
		[SerializeField]
		private Text _playerName;
		[SerializeField]
		private Text _message;

		private RaidPlayerVO _player;

		public void Initialize(RaidPlayerVO player, Dictionary<string, Texture2D> faceIcons, int order)
		{
			_player = player;
			Texture2D face = null;
			if (player.partyUnitVOs.Count > 0 && faceIcons != null)
			{
				faceIcons.TryGetValue(player.partyUnitVOs[0].face_icon_image_path, out face);
			}
			_faceIcon.texture = face;
			_playerName.text = player.playerVO.name;
			_message.text = (order + 1) + "人目の参加者を外しますか？";
		}

		public void OnClickYesButton()
		{
			MatchingVO matchingVO = App.core.currentMatchingVO;
			if (matchingVO != null && matchingVO.raidPlayers != null)
			{
				matchingVO.raidPlayers.Remove(_player);
			}
			AnimationClose();
		}

		public void OnClickNoButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
