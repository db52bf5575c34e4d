/*
 * Wraps a UnitVO for catalog display, with GUID_STATUS values for unknown, seen and held entries.
 */
namespace Jalriren.VO
{
	public class ShikihimeCatalogVO
	{
		public const int GUID_STATUS_UNKNOWN = 1; // 所有したことがない
		public const int GUID_STATUS_KNOW    = 2; // 見たことある（解放済み）
		public const int GUID_STATUS_HOLD    = 3; // 所有中

		public UnitVO unitVO;
	}
}
