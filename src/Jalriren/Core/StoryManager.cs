/*
 * A lazily created singleton passes queued stories one at a time from storyPlay through PlayQueue
 * into Play. For each scene, Play loads the background and character textures through LoadTexture
 * into a cache that lives only for the running story. It then lays out the view and polls each
 * frame for the flags that the next and skip buttons set. The view comes from serialized
 * references or, when none is assigned, from BuildView during Awake, and the onEnd callback runs
 * after the panel is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;

namespace Jalriren.Core
{
    /// <summary>
    /// Plays a story over the current screen: line by line (SceneVO) the background, the speaking
    /// character at its position, name and serif, and the line's BGM. A tap on StoryNextButton shows the
    /// next line, StorySkipButton ends the story. Stories asked while one plays wait their turn.
    /// </summary>
    public class StoryManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake of the most recent StoryManager to wake; Instance returns it.
        /// </summary>
        private static StoryManager _instance;

        [SerializeField] private GameObject _storyPanelGO;
        [SerializeField] private RawImage _backgroundImage;
        [SerializeField] private RawImage[] _characterImages;   // 左, 中央, 右 (SceneVO.POSITION_TYPE_ - 1)
        [SerializeField] private GameObject _namePanelGO;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _serifText;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _skipButton;

        /// <summary>
        /// Each entry pairs a story with its onEnd callback, which may be null; entries leave in
        /// the order storyPlay added them.
        /// </summary>
        private readonly Queue<KeyValuePair<StoryVO, Action>> _queue = new Queue<KeyValuePair<StoryVO, Action>>();
        /// <summary>
        /// Textures by asset bundle path; only successful loads are stored, and Play clears it at
        /// the end of every story, so each story loads its bundles again.
        /// </summary>
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        /// <summary>
        /// True from PlayQueue's first step until the queue is empty; storyPlay starts a new
        /// PlayQueue only while it is false.
        /// </summary>
        private bool _playing;
        /// <summary>
        /// _next and _skip are set by the button listeners added in Awake and polled every frame by
        /// Play.
        /// </summary>
        private bool _next;
        private bool _skip;

        public static StoryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("StoryManager");
                    DontDestroyOnLoad(go);
                    // AddComponent runs Awake right away, and Awake sets _instance, so the return
                    // below already has the new component.
                    go.AddComponent<StoryManager>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
            if (_storyPanelGO == null)
            {
                BuildView();
            }
            _nextButton.onClick.AddListener(() => { _next = true; });
            _skipButton.onClick.AddListener(() => { _skip = true; });
            _storyPanelGO.SetActive(false);
        }

        /// <summary>
        /// Plays the story; onEnd runs when it ends (also for an empty story).
        /// </summary>
        public void storyPlay(StoryVO storyVO, Action onEnd = null)
        {
            _queue.Enqueue(new KeyValuePair<StoryVO, Action>(storyVO, onEnd));
            // StartCoroutine runs PlayQueue at once up to its first yield, so an onEnd that calls
            // storyPlay again only enqueues, and the running loop picks that entry up.
            if (!_playing)
            {
                StartCoroutine(PlayQueue());
            }
        }

        private IEnumerator PlayQueue()
        {
            _playing = true;
            while (_queue.Count > 0)
            {
                KeyValuePair<StoryVO, Action> entry = _queue.Dequeue();
                // A null story, a null scene list or zero scenes skips playback, but the callback
                // below still runs.
                if (entry.Key != null && entry.Key.sceneVOs != null && entry.Key.sceneVOs.Count > 0)
                {
                    yield return StartCoroutine(Play(entry.Key));
                }
                if (entry.Value != null)
                {
                    // Runs after Play has hidden the panel, whether the story ended by skip or
                    // after the last scene.
                    entry.Value();
                }
            }
            _playing = false;
        }

        private IEnumerator Play(StoryVO storyVO)
        {
            // Reset here so a skip tapped between stories doesn't end this one at once.
            _skip = false;
            // Background and characters start empty so nothing of the previous story shows.
            _backgroundImage.texture = null;
            foreach (RawImage image in _characterImages)
            {
                image.gameObject.SetActive(false);
            }
            _storyPanelGO.SetActive(true);
            // Moves the panel to the end of its siblings so it draws over them.
            _storyPanelGO.transform.SetAsLastSibling();
            foreach (SceneVO sceneVO in storyVO.sceneVOs)
            {
                sceneVO.ReplacePlayerName();
                // Without a bgm_name no sound call is made for this scene.
                if (!string.IsNullOrEmpty(sceneVO.bgm_name))
                {
                    SoundManager.Instance.PlayBGM(sceneVO.bgm_name);
                }
                yield return StartCoroutine(LoadTexture(sceneVO.story_bg_asset_bundle_path));
                Texture background;
                // When the background fails to load, the previous scene's background stays; on the
                // first scene it stays empty.
                if (_textures.TryGetValue(sceneVO.story_bg_asset_bundle_path, out background))
                {
                    _backgroundImage.texture = background;
                }
                yield return StartCoroutine(ShowCharacter(sceneVO));
                // The name panel shows only for a non-narration line with a name, though the name
                // text is set either way.
                bool narration = sceneVO.serif_panel_type == SceneVO.SERIF_PANEL_NARRATION;
                _namePanelGO.SetActive(!narration && !string.IsNullOrEmpty(sceneVO.name));
                _nameText.text = sceneVO.name ?? string.Empty;
                _serifText.text = sceneVO.serif ?? string.Empty;
                if (sceneVO.effect_type == SceneVO.EFFECT_TYPE_SHAKE)
                {
                    // Not yielded: the shake runs its eight frames while the loop below waits for
                    // a tap.
                    StartCoroutine(Shake(_storyPanelGO.transform));
                }
                // Cleared only now, so a next tap during texture loading is dropped, while a skip
                // tapped then ends the story at the wait below.
                _next = false;
                while (!_next && !_skip)
                {
                    yield return null;
                }
                // Skip leaves the remaining scenes unshown; a next tap goes on to the following
                // scene.
                if (_skip)
                {
                    break;
                }
            }
            _storyPanelGO.SetActive(false);
            _textures.Clear();
        }

        private IEnumerator ShowCharacter(SceneVO sceneVO)
        {
            // position_type minus one, clamped into the array: with three images, 1 gives left
            // (0), 2 center (1), 3 right (2); 0 or less gives 0 and 5 gives 2.
            RawImage image = _characterImages[Math.Max(0, Math.Min(sceneVO.position_type - 1, _characterImages.Length - 1))];
            string path = sceneVO.face_scene_asset_bundle_path;
            // Only this position is hidden; the other positions keep their texture and tint from
            // earlier scenes.
            if (string.IsNullOrEmpty(path))
            {
                image.gameObject.SetActive(false);
                yield break;
            }
            yield return StartCoroutine(LoadTexture(path));
            Texture texture;
            if (!_textures.TryGetValue(path, out texture))
            {
                image.gameObject.SetActive(false);
                yield break;
            }
            // 話している立ち位置だけを表示
            foreach (RawImage other in _characterImages)
            {
                // The speaker is drawn at full color and every other position at half brightness;
                // positions already hidden stay hidden.
                other.color = other == image ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            image.texture = texture;
            // reverse mirrors the character horizontally through a negative x scale.
            image.transform.localScale = new Vector3(sceneVO.reverse ? -1f : 1f, 1f, 1f);
            image.gameObject.SetActive(true);
        }

        /// <summary>
        /// Loads a texture bundle once per story into _textures; a bundle not in the manifest is logged
        /// and left out.
        /// </summary>
        private IEnumerator LoadTexture(string path)
        {
            // An empty path or one already cached for this story needs no load.
            if (string.IsNullOrEmpty(path) || _textures.ContainsKey(path))
            {
                yield break;
            }
            AssetBundleVO vo;
            if (!AssetBundleManager.FindVO(path, out vo))
            {
                Debug.LogWarning("StoryManager: no asset bundle " + path);
                yield break;
            }
            AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(vo);
            yield return operation;
            Texture texture = operation.GetAsset<Texture>();
            // The bundle is unloaded by name right after the texture is taken from it.
            AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);
            // A null texture is not cached, so a later scene with the same path tries the load
            // again.
            if (texture != null)
            {
                _textures[path] = texture;
            }
        }

        private IEnumerator Shake(Transform target)
        {
            Vector3 origin = target.localPosition;
            // Eight frames alternating +10 and −10 on x from the start position (i = 0 gives +10,
            // i = 1 gives −10), then back to the start.
            for (int i = 0; i < 8; i++)
            {
                target.localPosition = origin + new Vector3(i % 2 == 0 ? 10f : -10f, 0f, 0f);
                yield return null;
            }
            target.localPosition = origin;
        }

        /// <summary>
        /// The story view, made in code: a full-screen panel with the background, three character
        /// positions, the name and serif texts, and the next and skip buttons.
        /// </summary>
        private void BuildView()
        {
            // UI children draw in creation order, so the background comes first and the skip
            // button last, on top.
            _storyPanelGO = AddChild(gameObject, "StoryPanel");
            _backgroundImage = AddChild(_storyPanelGO, "StoryBackground").AddComponent<RawImage>();
            _characterImages = new RawImage[3];
            string[] positions = { "StoryCharacterL", "StoryCharacterC", "StoryCharacterR" };
            for (int i = 0; i < positions.Length; i++)
            {
                _characterImages[i] = AddChild(_storyPanelGO, positions[i]).AddComponent<RawImage>();
                // (i − 1) × 200 places left, center and right at x = −200, 0 and 200.
                _characterImages[i].transform.localPosition = new Vector3((i - 1) * 200f, 0f, 0f);
            }
            // Created before the name panel and serif text, so those draw over the next button.
            _nextButton = AddChild(_storyPanelGO, "StoryNextButton").AddComponent<Button>();
            _namePanelGO = AddChild(_storyPanelGO, "StoryNamePanel");
            _nameText = AddChild(_namePanelGO, "StoryNameText").AddComponent<Text>();
            _serifText = AddChild(_storyPanelGO, "StorySerifText").AddComponent<Text>();
            _skipButton = AddChild(_storyPanelGO, "StorySkipButton").AddComponent<Button>();
        }

        private static GameObject AddChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            // false keeps the new object's local position, rotation and scale instead of its world
            // ones.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
