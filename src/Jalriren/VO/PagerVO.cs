/*
 * Plain paging state: total item count, page size, current page and page count.
 */
using LitJson;

namespace Jalriren.VO
{
	public class PagerVO
	{
		public int total_count;
		public int per_page;
		public int current_page;
		public int total_pages;
	}
}
