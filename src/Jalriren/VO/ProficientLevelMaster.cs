/*
 * Master row giving the experience required for one proficiency level of the offense or defense
 * kind.
 */
namespace Jalriren.VO
{
	public class ProficientLevelMaster	{
		public const int KIND_OFFENSE = 1;
		public const int KIND_DEFENSE = 2;

		public int level;
		public int kind;
		public int require_exp;
	}
}
