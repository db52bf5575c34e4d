/*
 * Renders one rental candidate in the table view and starts party selection with it when tapped.
 * UpdateContent stores the entry it shows. The click handler loads the player's own parties, opens
 * the SelectParty scene and passes it that stored entry plus the area the rental list scene's
 * Initialize set on it.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.Util;

namespace Scenes.ExpeditionMenu.Solo
{
	[RequireComponent(typeof(Button))]
	public class PlayerRentalListItem : TableViewCell<PlayerRentalVO>
	{
		public Text userName;

		public Text lastLogin;

		public Text rank;

		public Text unitLevel;

		public Text comment;

		public Text friendPoint;

		public GameObject friendMark;

		public UnitInfoGameObject supportUnit;

		PlayerRentalVO _itemData;

		// Use this for initialization
		void Start()
		{
            // Registered once in Start; the handler reads _itemData at click time, so it acts on
            // whichever entry UpdateContent supplied last.
            GetComponent<Button>().onClick.AddListener(OnClick);

		}

		public override void UpdateContent(PlayerRentalVO itemData)
		{
			_itemData = itemData;

			userName.text = itemData.player_vo.name;
			lastLogin.text = itemData.player_vo.last_login;
			rank.text = itemData.player_vo.rank.ToString();

			comment.text = itemData.player_vo.emotionVO.emotion_comment;

			supportUnit.SetData(itemData.unit_vo, itemData.unit_face_icon);
			// Friends grant 10 friend summon points and others 5. Each branch also sets its own
			// text, outline and background colors, so every update rewrites all of these fields.
			if (itemData.is_friend)
			{
				friendMark.SetActive(true);
				friendPoint.text = "フレンド召喚P 10";
				friendPoint.color = Utils.ConvertHexToColor(0xFFCAFCFF);
				friendPoint.GetComponent<Outline>().effectColor = Utils.ConvertHexToColor(0xC6068EFF);
                GetComponent<Image>().color = Utils.ConvertHexToColor(0xD5AD25FF);
			}
			else
			{
				friendMark.SetActive(false);
                friendPoint.text = "フレンド召喚P 5";
                friendPoint.color = Utils.ConvertHexToColor(0x00FF78FF);
                friendPoint.GetComponent<Outline>().effectColor = Utils.ConvertHexToColor(0x04622AFF);
                GetComponent<Image>().color = Utils.ConvertHexToColor(0xC4C2B1FF);
			}
		}

		void OnClick()
		{
            // The first scene callback registers the rental entry's assets for the SelectParty
            // scene, and the second initializes it with the fetched parties; the error callback is
            // left null.
            App.proxy.unitProxy.LoadSelfPartyUnitsInfo(
                
                (System.Collections.Generic.List<PartyVO> partyVOList) => {
                
                    SceneLoader.Instance.LoadSceneAsync("SelectParty", (SceneControllerBase c) => {
                        var partyController = (c as SelectPartySceneController);
                        partyController.BuildLoadAsseBundleNameList(
                            _itemData
                        );
                    },
                        (SceneControllerBase c) => {
                        var partyController = (c as SelectPartySceneController);
                        partyController.Initialize(
                            partyVOList,
                            _itemData,
                            _itemData.areaVO
                        );
                    }
                    , true
                    );

                }
                , null
            );

		}
	}
}
