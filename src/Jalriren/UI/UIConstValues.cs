using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// UI共通の定数
	/// </summary>
	public static class UIConstValues
	{
		/// <summary>
		/// 職業種別ごとの色（0: なし、1-6: JobVO.KIND_*）
		/// </summary>
		public static readonly Color[] COLOR_JOB =
		{
			Color.white,
			new Color32(230, 80, 70, 255),	// 斬
			new Color32(70, 150, 230, 255),	// 突
			new Color32(230, 160, 50, 255),	// 打
			new Color32(90, 190, 90, 255),	// 射
			new Color32(160, 90, 220, 255),	// 術
			new Color32(240, 220, 90, 255),	// 癒
		};
	}
}
