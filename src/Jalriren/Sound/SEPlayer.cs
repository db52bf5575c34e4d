namespace Jalriren.Sound
{
	/// <summary>
	/// 効果音：重ねて鳴らせる
	/// </summary>
	public class SEPlayer : SoundPlayer
	{
	}
}
