using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;

namespace Scenes.Development
{
	public class DebugLogin : MonoBehaviour
	{
		/// <summary>
		/// IDフィールド
		/// </summary>
		private InputField _inputField = null;

		/// <summary>
		/// IPアドレスフィールド
		/// </summary>
		private InputField _ipaddrInputField = null;

		/// <summary>
		/// UUID表示
		/// </summary>
		private InputField _uuidField = null;

		/// <summary>
		/// プレイヤー作成ボタン
		/// </summary>
		private Button _createPlayerButton = null;

		/// <summary>
		/// UUIDログインボタン
		/// </summary>
		private Button _uuidLoginButton = null;

		/// <summary>
		/// フェイ初期化状態
		/// </summary>
		private bool _initialized = false;
		
		/// <summary>
		/// ログイン状態
		/// </summary>
		private bool _login = false;

		/// <summary>
		/// 起動時部品設定
		/// </summary>
		private void Awake()
		{
			_inputField = GameObject.Find("InputField").GetComponent<InputField>();
			_ipaddrInputField = GameObject.Find("IpAddrInputField").GetComponent<InputField>();
			_uuidField = GameObject.Find("UuidField").GetComponent<InputField>();
			_createPlayerButton = GameObject.Find("CreatePlayerButton").GetComponent<Button>();
			_uuidLoginButton = GameObject.Find("UuidLoginButton").GetComponent<Button>();
			RefreshUuidField();
		}

		/// <summary>
		/// 更新時処理
		/// </summary>
		private void Update()
		{
			if (_initialized)
			{
				return;
			}
			if (!_login)
			{
				return;
			}
			_initialized = App.Instance.fayeProxyCreated;
			if (_initialized)
			{
				App.Instance.OnInitializeComplete( ServerConfig.Instance.authServer, true );
				App.Instance.metaps.LoginConversionData();
			}
		}

		/// <summary>
		/// IDを使ってデバッグ用ログイン
		/// </summary>
		public void OnClickUserIdLogin()
		{
			// デバッグ用ログイン開始
			App.Instance.DebugLoginStart( int.Parse(_inputField.text), _ipaddrInputField.text, () => { _login = true; } );
		}

		/// <summary>
		/// UUIDを使ってデバッグ用ログイン
		/// </summary>
		public void OnClickUuidLogin()
		{
			// 接続先アドレス読み込み
			ServerConfig.Instance.SetConfigFromDebugInput(_ipaddrInputField.text);
			// ログイン
			App.Instance.UuidLoginStart( ServerConfig.Instance.authServer, () => { _login = true; } );
		}

#if !RELEASE
		public void OnClickStagingLogin()
		{
			App.Instance.DebugLoginStart(int.Parse(_inputField.text), "192.168.13.4:3000", null);
		}

		public void OnClickSetStagingAddr()
		{
			_ipaddrInputField.text = "203.0.113.1:80";
		}

		public void OnClickSetStagingAddr2()
		{
			_ipaddrInputField.text = "192.168.13.4:10000";
		}

		public void OnClickSetStagingAddr3()
		{
			_ipaddrInputField.text = "203.0.113.2:80";
		}

		public void OnClickSetStagingAddr4()
		{
			_ipaddrInputField.text = "203.0.113.3:80";
		}

		/// <summary>
		/// エフェクトシーンへ移動
		/// </summary>
		public void OnClickEffectSceneButton()
		{
			SceneLoader.Instance.LoadSceneAsync( "EffectTest" );
		}
#endif		

		/// <summary>
		/// プレイヤー新規作成
		/// </summary>
		public void OnClickCreatePlayer()
		{
			// 接続先アドレス読み込み
			ServerConfig.Instance.SetConfigFromDebugInput(_ipaddrInputField.text);
			// プレイヤー作成
			App.Instance.CreatePlayer( ServerConfig.Instance.authServer );
		}

		/// <summary>
		/// UUID消去
		/// </summary>
		public void OnClickUuidDelete()
		{
			LoginID.Instance.Reset();
			InputTransferCode.Instance.Reset();
			RefreshUuidField();
		}

		/// <summary>
		/// UUIDフィールド更新
		/// </summary>
		private void RefreshUuidField()
		{
			string uuid = LoginID.Instance.uuid;
			if (uuid != string.Empty)
			{
				_uuidField.text = uuid;
				_createPlayerButton.interactable = false;
				_uuidLoginButton.interactable = true;
			} else {
				_uuidField.text = string.Empty;
				_createPlayerButton.interactable = true;
				_uuidLoginButton.interactable = false;
			}
		}
		
		private void OnDisable()
		{
			_initialized = false;
			_login = false;
		}
	}
}
