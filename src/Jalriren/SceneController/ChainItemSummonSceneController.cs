/*
 * Plays the summon effect animation for a chained item summon and then passes the stored gacha
 * result on to the ItemSummonResult scene. Each entry spawns a fresh effect prefab under
 * _effectParent. A tap hides the start prompt and starts the animation. The animation's event
 * callback, or the skip button, then loads the result scene. Initialize has to store the result
 * before that load so the result scene receives it, and Dispose removes the effect and restores
 * the prompt for the next entry.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.SceneController;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class ChainItemSummonSceneController : SceneControllerBase
	{
		[SerializeField] private GameObject _summonEffectPrefab;
		[SerializeField] private Transform _effectParent;
		[SerializeField] private GameObject _effectStartGO;
		
		private GachaResultVO _gachaResultVO;
		private Animator _summonEffectAnim;

		public override string sceneName { get { return "ChainItemSummon"; } }
		public override string bgmName { get { return "summon"; } }

		public override SceneControllerBase.DisplayType displayType
		{
			get { return SceneControllerBase.DisplayType.Fullscreen; }
		}	

		protected override void Awake()
		{
			base.Awake();
			onBeforeEnter += () => 
			{
				var effectTransform = Instantiate(_summonEffectPrefab).transform;
				effectTransform.SetParent(_effectParent, false);
				_summonEffectAnim = effectTransform.GetComponent<Animator>();
				// Any animation event, whatever its message, loads the result scene; the message
				// string is ignored.
				_summonEffectAnim.GetComponent<EventRegister>().callback = (string mes) => { LoadSummonItemScene(); };
			};
		}

		public void Initialize(GachaResultVO gachaResultVO)
		{
			_gachaResultVO = gachaResultVO;
		}

		private void LoadSummonItemScene()
		{
			SceneLoader.Instance.LoadSceneAsync("ItemSummonResult", (SceneControllerBase controller) => 
			{
				var scene = (controller as ItemSummonResultSceneController);
				scene.Initialize(_gachaResultVO);
			});
		}

		public void OnClick()
		{
			// The prompt is hidden even if no effect exists yet, and in that case nothing starts.
			_effectStartGO.SetActive(false);

			if(_summonEffectAnim != null)
			{
				_summonEffectAnim.SetBool("is_start", true);
			}
		}

		public void OnClickSkipButton()
		{
			SoundManager.Instance.sePlayer.StopAll();
			LoadSummonItemScene();			
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();

			if(_summonEffectAnim != null)
			{
				Destroy(_summonEffectAnim.gameObject);
				_summonEffectAnim = null;
			}
			
			// Shown again so the tap prompt is visible the next time the scene is entered.
			_effectStartGO.SetActive(true);
		}
	}
}
