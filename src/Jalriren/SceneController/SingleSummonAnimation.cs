/*
 * Plays the single-summon reveal. Initialize takes the first unit from a gacha result and picks
 * the prefabs and sound by its rarity. A tap on the start area sets the animator's is_start flag.
 * Once the lottery animation reaches its Flashing state, or the skip button is pressed, the result
 * view is built: the background, the unit image with a pop-in tween, the info panel and a sound.
 * Tapping the result plays the unit's story on the first view of a new unit, and otherwise invokes
 * the callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

namespace Jalriren.SceneController
{
	public class SingleSummonAnimation : MonoBehaviour
	{
		/// <summary>
		/// The Flashing name, through ToString, is matched against the animator state name in
		/// PlayAnimation.
		/// </summary>
		public enum State
		{
			Idle,
			Playing,
			Flashing
		}

		/// <summary>
		/// Both prefab arrays are indexed by _rarityIndex, so each needs an entry for every rarity
		/// it can receive.
		/// </summary>
		[SerializeField] GameObject[] _lotteryAnimationPrefab = null;
		[SerializeField] GameObject[] _resultBackGroundAnimationPrefab = null;
		[SerializeField] GameObject _summonUnitInfoPrefab;

		GameObject _summonAnimation;
		GameObject _summonUnitInfoGO;
		GameObject _resultUnitGO;
		GameObject _backGroundAnimationGO;
		GameObject _lotteryAnimationGO;
		GameObject _skipButtonGO;
		Animator _animator;
		VO.UnitVO _unitVO;
		VO.StoryVO _storyVO;
		int _rarityIndex;

		SceneControllerBase _controller;
		Action _callback;
		GoTweenChain _goTweenChain;


		void Awake()
		{
			_summonAnimation = transform.FindDeep("SummonAnimation", true);
			_resultUnitGO = transform.FindDeep("ResultUnit", true);
			_skipButtonGO = transform.FindDeep("SkipButton", true);


			_summonAnimation.GetComponent<Button>().onClick.AddListener(OnClickStart);
			_skipButtonGO.GetComponent<Button>().onClick.AddListener(OnClickSkipButton);
		}


		public void Initialize(VO.GachaResultVO gachaResultVO, SceneControllerBase controller, Action callback = null)
		{
			_controller = controller;
			_callback = callback;

			_skipButtonGO.SetActive(true);

			_unitVO = gachaResultVO.receiveUnitVOList[0];
			_storyVO = gachaResultVO.unitStories[_unitVO.id];
			// Rarity values start at 1, so rarity 3 gives index 2. That index picks the third
			// prefab of each array and the "uc" sound key.
			_rarityIndex = (int)_unitVO.rarity - 1;

			_resultUnitGO.SetActive(false);

			PlayAnimation();

		}


		public void StopAllSE()
		{
			Core.SoundManager.Instance.sePlayer.StopAll();
		}


		public void OnClickSkipButton()
		{
			PlayUnitEnterAnimation();
		}


		public void PlayAnimation()
		{
			_lotteryAnimationGO = Instantiate(_lotteryAnimationPrefab[_rarityIndex]);
			_lotteryAnimationGO.transform.SetParent(_summonAnimation.transform, false);

			_animator = _lotteryAnimationGO.GetComponent<Animator>();

			// Fires once, the first frame the Flashing state passes 30% of its length, then waits
			// one more second before showing the result.
			_animator.GetBehaviour<ObservableStateMachineTrigger>()
				.OnStateUpdateAsObservable()
				.Where(info => info.StateInfo.IsName(State.Flashing.ToString()))
				.Where(info => info.StateInfo.normalizedTime >= 0.3f)
				.First()
				.Delay(TimeSpan.FromSeconds(1.0f))
				.Subscribe(info =>
				{
					PlayUnitEnterAnimation();
				});
		}


		public void PlayUnitEnterAnimation()
		{
			// PlayUnitEnterAnimation → ① Callback,  ② SkipButton押下

			_skipButtonGO.SetActive(false);
			// The lottery animation is hidden rather than destroyed.
			_lotteryAnimationGO.SetActive(false);
			_backGroundAnimationGO = Instantiate(_resultBackGroundAnimationPrefab[_rarityIndex]);
			_backGroundAnimationGO.transform.SetParent(_summonAnimation.transform, false);

			// The unit image comes from the controller's loaded asset map, keyed by the unit's
			// face image path.
			var unitImageGO = Instantiate((GameObject)_controller.assetBundleNameToAssetMap[_unitVO.face_scene_image_path]);
			var imageGO = unitImageGO.FindDeep("Image", true);
			unitImageGO.transform.SetParent(_resultUnitGO.transform, false);

			PlayUnitEnter(imageGO);

			_summonUnitInfoGO = Instantiate(_summonUnitInfoPrefab);
			_summonUnitInfoGO.transform.SetParent(_resultUnitGO.transform, false);
			_summonUnitInfoGO.GetComponent<UI.SummonUnitInfo>().SetData(_unitVO, _unitVO.is_summon_new);

			_resultUnitGO.SetActive(true);
			// Each call to PlayUnitEnterAnimation adds another listener to the result button.
			_resultUnitGO.GetComponent<Button>().onClick.AddListener(LoadStoryOrIntroduction);

			string key = "summon_bg_";
			// The indices map to sound keys as follows: 0 gives "c", 1–2 give "uc", 3 gives "r", 4
			// gives "sr", and 5–7 give "ur". Any other index falls back to "c".
			switch (_rarityIndex)
			{
				case 0:
					key += "c"; break;
				case 1:
				case 2:
					key += "uc"; break;
				case 3:
					key += "r"; break;
				case 4:
					key += "sr"; break;
				case 5:
				case 6:
				case 7:
					key += "ur"; break;
				default:
					key += "c"; break;
			}

			transform.GetComponent<Sound.SEContainer>().PlaySEByName(key);
		}


		public void StopTweenChain()
		{
			if (_goTweenChain != null)
			{
				// complete() jumps the chain to its end, so the image ends at full scale in its
				// original position.
				_goTweenChain.complete();
				_goTweenChain = null;
			}
		}


		void PlayUnitEnter(GameObject imageGO)
		{
			var rt = imageGO.GetComponent<RectTransform>();

			var orgPos = rt.anchoredPosition;
			// Starts at 20% size, so the first tween can grow it to full scale.
			rt.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);

			//拡大する場合の設定
			var tc1 = new GoTweenConfig();
			var initPos = orgPos;
			// The image rises 40 units in the first 0.3 s. The second tween returns it to its
			// original position over 1.0 s with an elastic ease.
			initPos.y += 40.0f;
			tc1.easeType = GoEaseType.QuadOut;
			tc1.anchoredPosition(initPos, false);
			tc1.scale(new Vector3(1.0f, 1.0f, 1.0f), false);
			var tw1 = Go.to(rt, 0.3f, tc1);

			//復帰する場合の設定
			var tc2 = new GoTweenConfig();
			tc2.easeType = GoEaseType.ElasticOut;
			tc2.anchoredPosition(orgPos, false);
			var tw2 = Go.to(rt, 1.0f, tc2);


			var collection = new GoTweenCollectionConfig();
			_goTweenChain = new GoTweenChain(collection);

			//拡大してから元の大きさに戻る動作
			_goTweenChain.append(tw1);
			_goTweenChain.append(tw2);
			// Starts the chain just past time zero.
			_goTweenChain.goToAndPlay(0.01f, true);
		}


		void OnClickStart()
		{
			Core.SoundManager.Instance.bgmPlayer.FadeOutAll(2.0f);
			// The animator's is_start parameter starts the lottery animation that PlayAnimation is
			// watching.
			_animator.SetBool("is_start", true);
		}


		void LoadStoryOrIntroduction()
		{
			// Clearing the flag after the story plays means the next tap on the result takes the
			// callback branch instead.
			if (_unitVO.is_summon_new)
			{
				Core.StoryManager.Instance.storyPlay(_storyVO, null);
				_unitVO.is_summon_new = false;
			}
			else
			{
				if (_callback != null)
				{
					_callback();
				}
			}
		}
	}
}
