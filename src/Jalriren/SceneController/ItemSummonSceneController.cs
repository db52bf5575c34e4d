/*
 * Shows the summon effect for an item summon and then opens the ItemSummonResult scene with the
 * stored gacha result. Each entry instantiates the effect prefab under _effectParent. A tap hides
 * the start prompt, fades the background music out over two seconds and starts the animation, and
 * the animation's event callback then loads the result scene. The skip button stops sound effects
 * and loads the result scene directly. Initialize must store the result before either path runs,
 * and Dispose removes the effect and restores the prompt.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.SceneController;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class ItemSummonSceneController : SceneControllerBase
	{
		[SerializeField] private GameObject _summonEffectPrefab;
		[SerializeField] private Transform _effectParent;
		[SerializeField] private GameObject _effectStartGO;
		
		private GachaResultVO _gachaResultVO;
		private Animator _summonEffectAnim;

		public override string sceneName { get { return "ItemSummon"; } }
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
				// The callback ignores the event message, so any event the animation raises
				// triggers the load.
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
			_effectStartGO.SetActive(false);

			if(_summonEffectAnim != null)
			{
				// The music fades only when an effect exists to start; with no effect, the tap
				// just hides the prompt.
				SoundManager.Instance.bgmPlayer.FadeOutAll(2f);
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
			if(_summonEffectAnim != null)
			{
				Destroy(_summonEffectAnim.gameObject);
				_summonEffectAnim = null;
			}
			
			_effectStartGO.SetActive(true);
		}
	}
}
