using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.LocalDebug
{
/// <summary>
/// サウンドテスト画面で再生中の音の一行。停止ボタンでその音を止める
/// </summary>
public class TestPlayingSoundListItem : MonoBehaviour
{
	[SerializeField] private Text _nameText;

	public Sound.Sound sound { get; private set; }

	public void Initialize(Sound.Sound sound)
	{
		this.sound = sound;
		_nameText.text = sound == null ? "(not loaded)" : sound.name;
	}

	protected void Update()
	{
		// 止まった音の行は消す
		if (sound != null && !sound.isPlaying)
		{
			Destroy(gameObject);
		}
	}

	public void OnClickStop()
	{
		if (sound != null)
		{
			sound.Stop();
		}
	}
}
}
