namespace Jalriren.SceneController
{
	/// <summary>
	/// Kind of window: a one-button message or a yes/no question.
	/// </summary>
	public enum WindowType
	{
		Confirm,
		YesNo
	}
}
