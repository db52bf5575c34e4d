namespace Jalriren.VO
{
	/// <summary>
	/// Job kinds compared with job codes (the same codes as JobVO's KIND_ constants).
	/// </summary>
	public static class JobType
	{
		public const int CUT = 1;
		public const int PIERCE = 2;
		public const int CRUSH = 3;
		public const int SHOOT = 4;
		public const int MAGIC = 5;
		public const int RECOVER = 6;
	}
}
