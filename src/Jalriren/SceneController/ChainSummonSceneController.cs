/*
 * Plays a multi-unit summon one unit at a time, driven by an Animator whose parameters this class
 * sets and whose state updates it watches. Initialize builds the chain animation, stores the gacha
 * result and subscribes to the state machine, and a tap on the chain area sets is_start. When the
 * Falling state is reached, the current unit's rarity is fed to the Animator. When PopShikihime is
 * reached, the unit's background, face and info window are spawned and _playIndex advances.
 * Tapping the shown unit clears it and restarts the chain for the next unit; after the last unit,
 * the next tap loads the SummonResult scene, which the skip button loads at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 式姫召喚の連チャン演出画面の処理クラス。
	/// </summary>
	public class ChainSummonSceneController : SceneControllerBase
	{
		/// <summary>
		/// Member names are matched to Animator state names through ToString in PlayAnimation, so
		/// renaming a member breaks the state checks unless the Animator state is renamed to match.
		/// </summary>
		public enum State
		{
			IdleChain,
			Falling,
			FlashEnd,
			RarityPoint,
			PopShikihime,
			ChainPoint,
		}

		public enum StateLot
		{
			Idle,
			Playing,
			Flashing,
		}

		/// <summary>
		/// 連チャン演出アニメーションのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject _chainAnimationPrefab;

		/// <summary>
		/// 召喚演出　背景アニメーションのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject[] _resultBackGroundAnimationPrefab;

		/// <summary>
		/// 式姫情報のプレハブ
		/// </summary>
		[SerializeField]
		private GameObject _summonUnitInfoPrefab;

		// 召喚演出のインスタンス
		private GameObject _summonAnimation;

		// 連チャン演出の表示領域
		private GameObject _chainAnimationArea;

		// 式姫の似顔絵
		private GameObject _unitFaceSceneGO;

		// 式姫情報ウィンドウ
		private GameObject _summonUnitInfoGO;

		// 抽出された式姫の画像
		private GameObject _resultUnitGO;

		// 背景アニメーション
		private GameObject _backGroundAnimationGO;

		// 九星抽選演出のGameObject
		private GameObject _lotteryAnimationGO;

		// スキップボタン
		private GameObject _skipButtonGO;

		// 演出のアニメーター
		private Animator _animator;

		// 九星演出のアニメーター
		private Animator _lotteryAnimator;

		// 召喚結果のVO
		private List<UnitVO> _unitVOs;

		// 召喚結果のVO
		private GachaResultVO _gachaResultVO;

		// 連チャン演出のインスタンス
		private GameObject _summonChainAnimationGO;

		// 再生中の式姫のindex
		private int _playIndex;

		/// <summary>
		/// The same name ConfirmSummonWindow passes to LoadSceneAsync to open this scene.
		/// </summary>
		public override string sceneName { get { return "ChainSummon"; } }

		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }

		protected override void Awake()
		{
			base.Awake();

			// Children are looked up by name once here, and Initialize and every later step use
			// these fields without looking them up again.
			_chainAnimationArea = transform.FindDeep("ChainAnimation", true);
			_summonAnimation = transform.FindDeep("SummonAnimation", true);
			_summonAnimation.SetActive(true);
			_unitFaceSceneGO = transform.FindDeep("UnitFaceScene", true);
			_resultUnitGO = transform.FindDeep("ResultUnit", true);
			_skipButtonGO = transform.FindDeep("SkipButton", true);
		}

		/// <summary>
		/// 召喚結果で初期化する。
		/// </summary>
		public void Initialize(GachaResultVO gachaResultVO)
		{
			// Starting at 0 means the first entry of receiveUnitVOList is the first unit shown.
			_playIndex = 0;
			// タッチイベント着火！
			_chainAnimationArea.GetComponent<Button>().onClick.AddListener(OnClickStart);
			_summonChainAnimationGO = Instantiate(_chainAnimationPrefab);
			_summonChainAnimationGO.transform.SetParent(_chainAnimationArea.transform, false);

			// Every parameter setter below drives this Animator, the one on the freshly spawned
			// chain animation.
			_animator = _summonChainAnimationGO.GetComponent<Animator>();

			_skipButtonGO.SetActive(true);

			_gachaResultVO = gachaResultVO;
			_unitVOs = gachaResultVO.receiveUnitVOList;
			_resultUnitGO.SetActive(false);
			// Called only after _animator is set, because PlayAnimation reads its state machine
			// behaviour.
			PlayAnimation();
		}

		/// <summary>
		/// Loads the result scene with the whole list, however far _playIndex has got.
		/// </summary>
		public void onClickSkipButton(){
			loadResult();
		}

		/// <summary>
		/// 召喚結果画面のアセットバンドルのロード
		/// </summary>
		/// <param name="unitVOs">UnitVOリスト</param>
		public void BuildLoadAsseBundleNameList(List<UnitVO> unitVOs)
		{
			// Queues each face image path; PlayUnitEnterAnimation later reads the loaded asset
			// from assetBundleNameToAssetMap under the same key.
			foreach (UnitVO unitVO in unitVOs) {
				loadAssetBundleNameList.Add(unitVO.face_scene_image_path);
			}
		}

		// アニメーションのイベント終了時

		private void PlayAnimation() {
			var behaviour = _animator.GetBehaviour<ObservableStateMachineTrigger>();
			// みんなの力が集まったとき
			behaviour.OnStateUpdateAsObservable()
				.Where(info => info.StateInfo.IsName(State.Falling.ToString()))
				.Where(info => info.StateInfo.normalizedTime >= 0.3f)
				.First()
				.Delay(TimeSpan.FromSeconds(1))
				.Subscribe(info => {
					// Fires once: First() ends the stream when Falling passes 30% of its length,
					// and Delay adds one second before the first unit's rarity is set; later units
					// get theirs from onClickResultUnit.
					setPlayRarity(_unitVOs[_playIndex].rarity);
				});

			// フラッシュ演出が終わったとき
			behaviour.OnStateUpdateAsObservable()
				.Where(info => info.StateInfo.IsName(State.PopShikihime.ToString()))
				.Where(info => info.StateInfo.normalizedTime >= 0.1f)
				.ThrottleFirst(TimeSpan.FromSeconds(1))
				.Subscribe(info => {
					// ThrottleFirst passes the first update past 10% and ignores the rest for one
					// second, so one pop spawns one unit; clearing is_chain and chain_rarity
					// leaves the next chain to onClickResultUnit.
					setPlayChain(false);
					setPlayRarity(0);
					PlayUnitEnterAnimation();
				});
		}

		private void setPlayRarity(int rarity){
			_animator.SetInteger("chain_rarity", rarity);
		}

		private void setPlayChain(bool isChain){
			_animator.SetBool("is_chain", isChain);
		}

		public void PlayUnitEnterAnimation()
		{
			// 背景アニメーション
			int rarity = _unitVOs[_playIndex].rarity - 1;
			// Rarity counts from 1 and the array from 0, so a rarity 3 unit uses element 2.
			_backGroundAnimationGO = Instantiate(_resultBackGroundAnimationPrefab[rarity]);
			_backGroundAnimationGO.transform.SetParent(_summonAnimation.transform, false);

			// 式姫の似顔絵
			GameObject unitGO = Instantiate((GameObject)assetBundleNameToAssetMap[_unitVOs[_playIndex].face_scene_image_path]);
			unitGO.transform.SetParent(_unitFaceSceneGO.transform, false);
			PlayUnitEnter(unitGO);

			// 式姫の生成
			_summonUnitInfoGO = Instantiate(_summonUnitInfoPrefab);
			_summonUnitInfoGO.transform.SetParent(_resultUnitGO.transform, false);
			_summonUnitInfoGO.GetComponent<SummonUnitInfo>().SetData(_unitVOs[_playIndex], _unitVOs[_playIndex].is_summon_new);

			// 式姫情報を表示
			_resultUnitGO.SetActive(true);

			// Advanced last, so from here _playIndex points at the next unit, which
			// onClickResultUnit relies on.
			_playIndex ++;
		}

		private void onClickResultUnit(){
			
			// With 10 units, after the first is shown _playIndex is 1 against a lastIndex of 9, so
			// the next unit plays; after the tenth it is 10, above 9, and the else branch runs.
			int lastIndex = _unitVOs.Count - 1;
			// 次の式姫が居る場合
			if(lastIndex >= this._playIndex){
				_summonUnitInfoGO.SetActive(false);
				Destroy(this._backGroundAnimationGO);
				foreach(Transform c in _summonAnimation.transform ) {
					Destroy(c.gameObject);
				}
				foreach(Transform c in _unitFaceSceneGO.transform ) {
					Destroy(c.gameObject);
				}
				_chainAnimationArea.GetComponent<Button>().onClick.RemoveListener(OnClickStart);
				// Re-added when PlayUnitEnter's tweens finish, so taps are ignored while the next
				// unit enters.
				_resultUnitGO.GetComponent<Button>().onClick.RemoveListener(onClickResultUnit);
				setPlayChain(true);
				// is_chain true with the next unit's rarity sets the parameters the Animator reads
				// to play the next chain.
				setPlayRarity(_unitVOs[_playIndex].rarity);
			}else{
				_chainAnimationArea.GetComponent<Button>().onClick.RemoveListener(OnClickStart);
				// After the last unit all listeners are swapped out, so the next tap on the unit
				// loads the result scene.
				_resultUnitGO.GetComponent<Button>().onClick.RemoveAllListeners();
				_resultUnitGO.GetComponent<Button>().onClick.AddListener(loadResult);
			}
			return;
		}

		public void loadResult(){
			// 召喚結果画面を表示する。
			SceneLoader.Instance.LoadSceneAsync(
				"SummonResult",
				(controller) => {
				// Both callbacks cast with as, so the SummonResult scene must carry a
				// SummonResultSceneController; the first passes the units for its asset names, the
				// second initializes it.
				var summonResultSceneController = controller as SummonResultSceneController;
				summonResultSceneController.BuildLoadAsseBundleNameList (_unitVOs);
			},
				(controller) => {
				var summonResultSceneController = controller as SummonResultSceneController;
				summonResultSceneController.Initialize (_gachaResultVO);
			});
		}

		/// <summary>
		/// 式姫登場のアニメーション
		/// </summary>
		/// <param name="unitGO">式姫のGameObject</param>
		private void PlayUnitEnter(GameObject unitGO)
		{
			GameObject imageGO = unitGO.transform.FindDeep("Image", true);
			RectTransform imageRectTransform = imageGO.GetComponent<RectTransform>();
			Rect rect = imageRectTransform.rect;
			Vector2 anchoredPosition = imageRectTransform.anchoredPosition;
			// The image starts at one fifth size; its anchored position is captured first so the
			// second tween can bring it back there.
			imageRectTransform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
			GoTweenConfig go_Enter = new GoTweenConfig();
			// 小さい状態から降りながら大きくしていく
			Vector2 tmpAnchoredPosition = anchoredPosition;
			// First tween: over 0.3 s the image rises 40 units in y and grows to full size with
			// QuadOut easing.
			tmpAnchoredPosition.y += 40;
			go_Enter.easeType = GoEaseType.QuadOut;
			go_Enter.anchoredPosition(tmpAnchoredPosition);
			go_Enter.scale(new Vector3(1.0f, 1.0f, 1.0f));
			GoTween go_EnterTween = Go.to(imageRectTransform, 0.3f, go_Enter);
			// 降りていくた威力で弾みながら下にポジションを戻す
			GoTweenConfig go_FaceUp = new GoTweenConfig();
			// Second tween: over 1.0 s it returns to the captured position with ElasticOut, which
			// overshoots before settling.
			go_FaceUp.easeType = GoEaseType.ElasticOut;
			go_FaceUp.anchoredPosition(anchoredPosition);
			GoTween go_FaceUpTween = Go.to(imageRectTransform, 1.0f, go_FaceUp);
			GoTweenCollectionConfig goTweenCollectionConfig = new GoTweenCollectionConfig();
			goTweenCollectionConfig.onComplete(tween => {
				// Taps on the result unit are accepted only once both tweens have finished.
				_resultUnitGO.GetComponent<Button>().onClick.AddListener(onClickResultUnit);
			});
			// 順番にアニメーションを再生
			GoTweenChain goTweenChain = new GoTweenChain(goTweenCollectionConfig);
			goTweenChain.append(go_EnterTween);
			goTweenChain.append(go_FaceUpTween);
			goTweenChain.goToAndPlay(0.01f, true);
		}
			
		private void OnClickStart()
		{
			// アニメーションスタート
			if (null != _animator) {
				_animator.SetBool ("is_start", true);
			}
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();

			// Empties the queued face paths so a later BuildLoadAsseBundleNameList starts from an
			// empty list.
			loadAssetBundleNameList.Clear();

			if (null != _backGroundAnimationGO) {
				Destroy (_backGroundAnimationGO);
			}

			if (null != _summonUnitInfoGO) {
				Destroy (_summonUnitInfoGO);
			}

			if (null != _summonChainAnimationGO) {
				Destroy (_summonChainAnimationGO);
			}

			// Face images are spawned per unit with no field holding them, so they are found by
			// walking the container.
			foreach(Transform c in _unitFaceSceneGO.transform ) {
				Destroy(c.gameObject);
			}

			// Drops whichever of onClickResultUnit or loadResult is attached.
			_resultUnitGO.GetComponent<Button> ().onClick.RemoveAllListeners ();
		}
	}
}
