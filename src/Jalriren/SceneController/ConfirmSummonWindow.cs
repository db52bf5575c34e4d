/*
 * Confirms a gold summon before it runs, in ticket mode or point mode as Initialize chooses from
 * the summon count and the ticket count. Initialize fills the gauges and disables the summon
 * button when points fall short. OnClickSummonButton closes the window and requests a lottery of
 * one unit or of the configured chain count, and on success the matching scene loads: Summon for
 * one unit, ChainSummon for a chain.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Jalriren.Core;
using Jalriren.Core.Proxies;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 式姫召喚の確認ウィンドウ
	/// </summary>
	public class ConfirmSummonWindow : WindowBase
	{
		/// <summary>
		/// 保持しているプレスポイント
		/// </summary>
		[SerializeField]
		private Text _havePowerNum;

		/// <summary>
		/// 使用するプレスポイント
		/// </summary>
		[SerializeField]
		private Text _usePowerNum;

		/// <summary>
		/// 説明テキスト
		/// </summary>
		[SerializeField]
		private Text _explainText;

		/// <summary>
		/// 召喚ボタン
		/// </summary>
		[SerializeField]
		private ColorOutlinedTextButton _summonButton;

		/// <summary>
		/// 召喚回数のテキスト
		/// </summary>
		[SerializeField]
		private Text _summonChainNum;

		/// <summary>
		/// Summon count from Initialize; any value above 1 selects the chain cost and the chain
		/// lottery.
		/// </summary>
		private int _chainNumt;

		/// <summary>
		/// Set only in ticket mode; StartGoldSummon reads it to report ticket use instead of point
		/// use.
		/// </summary>
		private bool _useTicket;

		/// <summary>
		/// ウィンドウを初期化する
		/// </summary>
		/// <param name="chainNum">召喚回数</param>
		/// <param name="ticketNum">所持チケット数</param>
		public void Initialize( int chainNum, int ticketNum )
		{
			_chainNumt = chainNum;

			// Tickets apply only to a single summon: a chainNum of 10 with 5 tickets still takes
			// the point branch, as does a single summon with no tickets.
			if( chainNum == 1 && ticketNum > 0 )
			{
				// チケットの使用フラグを立てる
				this._useTicket = true;
				// チケット召喚のテキストに設定
				this._explainText.text = "金の型紙を使用して召喚しますか？";
				// 召喚で使用する神力ゲージを非表示に
				GameObjectExtensions.FindDeep( this.gameObject, "UsePoint", true ).SetActive( false );
				GameObjectExtensions.FindDeep( this.gameObject, "HavePoint", true ).SetActive( false );
				// 召喚で使用するチケット型紙ゲージを表示に
				GameObjectExtensions.FindDeep( this.gameObject, "UseTicket", true ).SetActive( true );
				GameObjectExtensions.FindDeep( this.gameObject, "HaveTicket", true ).SetActive( true );
				// Shows the count with a 枚 suffix, so 3 tickets read "3枚".
				GameObjectExtensions.FindDeep<Text>( this.gameObject, "HaveTicketValue", true ).text = ticketNum.ToString() + "枚";
			}
			else
			{
				// 単発召喚時の消費神力
				int usePoint = App.core.gameInfoVO.require_gold_gacha_charge_point;
				// 連チャン召喚
				if( this._chainNumt > 1 )
				{
					// 連チャン召喚時の消費神力
					usePoint = App.core.gameInfoVO.require_chain_gold_gacha_charge_point;
					_summonChainNum.text = "召喚１０回：";
				}

				// 使用神力を表示
				this._havePowerNum.text = App.core.playerVO.point.ToString();
				this._usePowerNum.text = usePoint.ToString();

				// 神力の確認
				if( usePoint > App.core.playerVO.point )
				{
					// If the cost is 300 and 250 points are held, the text is recolored, the
					// shortage message shown and the summon button disabled, so
					// OnClickSummonButton cannot be reached.
					this._explainText.color = Utils.ConvertHexToColor(0xFF4E4EFF);
					this._explainText.text = "神力が不足しています";
					this._summonButton.interactable = false;
				}
			}
		}

		/// <summary>
		/// 召喚ボタンのクリック後のイベント
		/// </summary>
		public void OnClickSummonButton()
		{
			// Repeats Initialize's count test so the lottery matches the cost that was shown.
			AnimationClose ();

			if (this._chainNumt > 1) {
				// 金召喚(10連)スタート
				StartGoldChainSummon ();
			} else {
				// 金召喚スタート
				StartGoldSummon ();
			}
		}

		/// <summary>
		/// 閉じるボタンをクリックした時
		/// </summary>
		public void OnClickCloseButton()
		{
			AnimationClose ();
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		protected override void Dispose()
		{
			base.Dispose();

			// The window's GameObject is destroyed too, so each opening instantiates a fresh
			// prefab.
			Destroy(gameObject);
		}

		/// <summary>
		/// 金召喚スタート
		/// </summary>
		private void StartGoldSummon()
		{
			// Use is reported only inside the success callback, after the lottery has returned a
			// result.
			App.proxy.summonProxy.Lot (2, 1, (gachaResultVO) => {

				// チケットを利用する
				if (this._useTicket == true) {

					// チケットの消費を報告する
					App.Instance.metaps.UseGoldTicket( 1 );

				} else {

					// 神力を消費する
					int usePoint = App.core.gameInfoVO.require_gold_gacha_charge_point;
					// 神力の消費を報告する
					App.Instance.metaps.UsePower( "goldsummon", usePoint );

				}

				// 金召喚画面を表示する。
				SceneLoader.Instance.LoadSceneAsync(
					"Summon",
					(controller) => {
					var summonSceneController = controller as SummonSceneController;
					summonSceneController.BuildLoadAsseBundleNameList (gachaResultVO.receiveUnitVOList);
				},
					(controller) => {
					var summonSceneController = controller as SummonSceneController;
					summonSceneController.Initialize (gachaResultVO);
				});
			},
				null);
			// エラー時はプロキシで既に処理しているので渡さない。
		}

		/// <summary>
		/// 金召喚スタート(チェーン)
		/// </summary>
		private void StartGoldChainSummon()
		{
			// Draws chain_gold_gacha_exec_count units in one request and hands the whole result to
			// ChainSummonSceneController, whose first callback queues the face images it will
			// later spawn.
			App.proxy.summonProxy.Lot (2, App.core.gameInfoVO.chain_gold_gacha_exec_count, (gachaResultVO) => {
				// 金召喚画面を表示する。
				SceneLoader.Instance.LoadSceneAsync(
					"ChainSummon",
					(controller) => {
					var summonSceneController = controller as ChainSummonSceneController;
					summonSceneController.BuildLoadAsseBundleNameList (gachaResultVO.receiveUnitVOList);
				},
					(controller) => {
					var summonSceneController = controller as ChainSummonSceneController;
					summonSceneController.Initialize (gachaResultVO);
				});
			},
				null);
			// エラー時はプロキシで既に処理しているので渡さない。
		}
	}
}
