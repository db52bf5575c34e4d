namespace Jalriren.VO
{
	/// <summary>
	/// The player's mood line shown to others.
	/// </summary>
	public class EmotionVO
	{
		public string emotion_comment;
	}
}
