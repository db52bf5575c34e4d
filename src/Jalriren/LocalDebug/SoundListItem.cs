/*
 * Shows one sound in a debug sound list and drives loading and playback through the SoundPlayer
 * given to Initialize. Update keeps the Load and Play buttons mutually exclusive according to
 * whether the sound is loaded. OnClickPlay plays or fades in using the values stored by
 * UpdateFadeInfo, then replaces any matching entry in the playing-sound list with a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;

namespace Jalriren.LocalDebug
{
public class SoundListItem : MonoBehaviour
{
	private SoundPlayer _soundPlayer;

	[SerializeField] private Text _nameText;
	
	[SerializeField] private Button _loadButton;
	[SerializeField] private Button _playButton;
	
	private ScrollRect _testPlayingSoundScrollRect;
	[SerializeField] private GameObject _testPlayingSoundListItemPrefab;
	
	private bool   _fadeIn;
	private float  _fadeInDuration;
	
	public string soundName { get { return _nameText.text; } }

	public void Initialize(SoundPlayer soundPlayer, string soundName, ScrollRect testPlayingSoundScrollRect)
	{
		_soundPlayer = soundPlayer;
		
		_nameText.text = soundName;

		_testPlayingSoundScrollRect = testPlayingSoundScrollRect;
	}


	protected void Update()
	{
		// This runs every frame, so Initialize must have set _soundPlayer first; Load is enabled
		// only while the sound is not yet loaded.
		_loadButton.interactable = !_soundPlayer.IsLoaded(soundName);
		_playButton.interactable = !_loadButton.interactable;
	}
	
	public void UpdateFadeInfo(bool fadeIn, float fadeInDuration)
	{
		_fadeIn         = fadeIn;
		_fadeInDuration = fadeInDuration;
	}
	
	public void OnClickLoad()
	{
		// The SoundManager load call is chosen by the player's runtime type; a player of any other
		// type loads nothing.
		if( _soundPlayer is BGMPlayer )
		{
			SoundManager.Instance.LoadBGM( soundName, null );
		}
		else if( _soundPlayer is SEPlayer )
		{
			SoundManager.Instance.LoadSE( soundName );
		}
		else if( _soundPlayer is JinglePlayer )
		{
			SoundManager.Instance.LoadJingle( soundName );
		}
	}

	public void OnClickPlay()
	{
		Sound.Sound		newSound = null;
		if( !_fadeIn )
		{
			newSound = _soundPlayer.Play(soundName);
		}
		else
		{
			newSound = _soundPlayer.FadeIn(soundName, _fadeInDuration);
		}
		
		// テスト中の音リストから再生中断された同じ音を削除
		foreach( var	soundItem in _testPlayingSoundScrollRect.content.GetComponentsInChildren<TestPlayingSoundListItem>( true ) )
		{
			if( newSound == soundItem.sound )
			{
				GameObject.Destroy(soundItem.gameObject);
			}
		}
		
		// テスト中の音リストへ追加
		GameObject		playingSoundItem = GameObject.Instantiate(_testPlayingSoundListItemPrefab) as GameObject;
		{
			TestPlayingSoundListItem		itemScript = playingSoundItem.GetComponent<TestPlayingSoundListItem>();
			itemScript.Initialize(newSound);
			itemScript.transform.SetParent (_testPlayingSoundScrollRect.content.transform, false);
		}
	}
}
}
