/*
 * Plain data for one material a recipe needs: code, name, required count and icon path.
 */
namespace Jalriren.VO
{
    public class ProductionRequireItemVO {
		public int code;
		public string name;
		public int required_num;
        public string icon_path;
    }
}
