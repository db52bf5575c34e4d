/*
 * A window showing a friend's player details and support unit, created from a prefab by Build.
 * Init fills the texts and wires two buttons: delete asks for confirmation in a warning dialog,
 * then closes and asks the friend list scene to remove the friend by id; send opens mail
 * composition for that friend and closes. The close button is wired in Awake.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.UIController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jalriren.Battle.UI;

namespace Scenes.FriendMenu.FriendList
{
	public class FriendDetail : WindowBase
	{
		public Text userName;
		public Text rank;
		public Text lastLogin;
		public Text friendID;
		public UnitInfoGameObject supportUnit;
		public JobKindIcon kindIcon;
		public Text playerName;
		public Text hp;
		public Text mp;
		public Button sendButton;
		public Button deleteButton;
		public Button closeButton;

		protected override void Awake()
		{
			base.Awake();
			closeButton.onClick.AddListener(AnimationClose);
		}

		public static FriendDetail Build(GameObject prefab, FriendListSceneController scene, FriendVO vo)
		{
			// The prefab must carry FriendDetail on its root object.
			var window = Instantiate(prefab).GetComponent<FriendDetail>();

			window.Init(scene,vo);
			
			return window;
		}

		public void Init(FriendListSceneController scene, FriendVO vo)
		{
			SetPlayerInfo(vo.friend_player_vo);
			SetUnitInfo(vo.friend_unit_vo, vo.friend_face_icon);
			// Each Init call adds listeners on top of earlier ones; Build calls it once on a fresh
			// instance.
			deleteButton.onClick.AddListener(() =>
			{
				string text = vo.friend_player_vo.name + "とのフレンド解除を実行しますか？";
				var window = YesNoWindow.Build("フレンドの解除",text,()=>{
						// The window closes before the scene is asked to remove the friend.
						AnimationClose();
						scene.OnClickRemoveButton(vo.friend_id);
				});
				window.EnableWarningFrame();
				WindowManager.OpenWithModal(window);
			});
			
			sendButton.onClick.AddListener(() =>
			{
				InBoxMailSendSceneController.LoadFromFriendList(vo);
				AnimationClose();
			});
		}

		void SetPlayerInfo(PlayerVO playerVO)
		{
			userName.text = playerVO.name;
			friendID.text = playerVO.display_id.ToString();
			rank.text = playerVO.rank.ToString();
			lastLogin.text = playerVO.last_login;
		}

		void SetUnitInfo(UnitVO unitVO, Texture2D face_icon)
		{
			kindIcon.SetJobKindIcon(unitVO);
			// The face icon passed with the friend entry is shown with the unit data.
			supportUnit.SetData(unitVO, face_icon);
			playerName.text = unitVO.job_name;
			hp.text = unitVO.max_hp.ToString();
			mp.text = unitVO.max_mp.ToString();
		}
		
		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
