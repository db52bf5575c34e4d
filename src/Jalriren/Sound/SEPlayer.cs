namespace Jalriren.Sound
{
	/// <summary>
	/// Sound effects: several may play at once.
	/// </summary>
	public class SEPlayer : SoundPlayer
	{
	}
}
