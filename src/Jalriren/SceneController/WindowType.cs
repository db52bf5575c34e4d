namespace Jalriren.SceneController
{
	/// <summary>
	/// ウィンドウの種類：ボタンひとつの確認か、はい／いいえか
	/// </summary>
	public enum WindowType
	{
		Confirm,
		YesNo
	}
}
