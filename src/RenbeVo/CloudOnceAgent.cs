using Trollpants.CloudOnce;

namespace RenbeVo
{
	/// <summary>
	/// Hands achievement unlocks and progress to CloudOnce.
	/// </summary>
	public class CloudOnceAgent
	{
		public void Unlock(Achievement achievement)
		{
			new UnifiedAchievement(achievement.id, achievement.id).Unlock();
		}

		public void Progress(Achievement achievement)
		{
			new UnifiedAchievement(achievement.id, achievement.id).Increment(achievement.progress, achievement.goal);
		}

		/// <summary>
		/// Runs when the cloud load completes and hands over the stored state of every registered
		/// achievement, including what was reached while no agent was set. Achievements do not depend
		/// on the cloud save, so this happens whether or not cloud data was loaded.
		/// </summary>
		public void Sync(bool success)
		{
			foreach (Achievement achievement in Achievements.all)
			{
				if (achievement.unlocked) Unlock(achievement);
				else if (achievement.progress > 0) Progress(achievement);
			}
		}
	}
}
