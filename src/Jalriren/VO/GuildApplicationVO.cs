/*
 * Holds one guild application: the applicant's id, name, chip path, job, level, comment and
 * application time string.
 */
namespace Jalriren.VO {
	public class GuildApplicationVO {
		public int id;
		public int player_id;
		public string player_name;
		public string player_chip_path;
		public string player_current_job_name;
		public int player_current_level;
		public string comment;
		public string applyed_at;
	}
}
