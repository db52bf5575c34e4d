using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Database
{
	/// <summary>
	/// Look-ups in the master tables loaded at login into App.core: job exp, proficiency levels and
	/// job messages.
	/// </summary>
	public static class MasterDatabase
	{
		/// <summary>
		/// Whether the job exp table has that level.
		/// </summary>
		public static bool HasJobLevel(int level)
		{
			return App.core.jobExpMasters != null && App.core.jobExpMasters.ContainsKey(level);
		}

		/// <summary>
		/// Total job exp at which that level starts (0 when the level is not in the table).
		/// </summary>
		public static int JobTotalExp(int level)
		{
			int exp;
			return HasJobLevel(level) && App.core.jobExpMasters.TryGetValue(level, out exp) ? exp : 0;
		}

		/// <summary>
		/// The proficiency row of that kind (ProficientLevelMaster.KIND_) and level, or null.
		/// </summary>
		public static ProficientLevelMaster FindProficientLevel(int kind, int level)
		{
			List<ProficientLevelMaster> masters = App.core.proficientLevelMasters;
			return masters != null ? masters.Find(m => m.kind == kind && m.level == level) : null;
		}

		/// <summary>
		/// The job's message of that type (JobMessageMaster.MESSAGE_TYPE_), or null.
		/// </summary>
		public static JobMessageMaster FindJobMessage(int jobCode, int messageType)
		{
			List<JobMessageMaster> masters = App.core.jobMessageMasters;
			return masters != null ? masters.Find(m => m.job_code == jobCode && m.message_type == messageType) : null;
		}
	}
}
