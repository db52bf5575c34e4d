using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// The rewards lying on the points of a solo field, keyed by point code; a point's rewards are
	/// collected when the party arrives there.
	/// </summary>
	public class SoloBattleRewardVO
	{
		public enum Kind { item, soul, exp, money }

		/// <summary>
		/// One reward: what kind, how many, which item or soul, its rarity.
		/// </summary>
		public class Reward
		{
			public Kind kind;
			public int num;
			public int code;
			public int rarity;

			public Reward()
			{
			}

			public Reward(Kind kind, int num, int code, int rarity)
			{
				this.kind = kind;
				this.num = num;
				this.code = code;
				this.rarity = rarity;
			}

			public void AddNum(int n)
			{
				num += n;
			}
		}

		public Dictionary<string, List<Reward>> point_rewards = new Dictionary<string, List<Reward>>();

		/// <summary>
		/// The rewards of the point of that code (empty when none).
		/// </summary>
		public List<Reward> GetRewards(int pointCode)
		{
			List<Reward> rewards;
			if (point_rewards != null && point_rewards.TryGetValue(pointCode.ToString(), out rewards))
			{
				return rewards;
			}
			return new List<Reward>();
		}
	}
}
