namespace RenbeVo
{
	/// <summary>
	/// The game's achievements, registered by Setup so the agent can sync them.
	/// </summary>
	public static class Achievements
	{
		public static Achievement[] all = new Achievement[0];

		public static void Setup()
		{
			all = new Achievement[]
			{
				InBetween.Achievements.A00_AllLevels,
				InBetween.Achievements.A08_OneMindImage,
				InBetween.Achievements.A09_AllMindImages,
				InBetween.Achievements.A11_Credits,
				InBetween.Achievements.A13_DeathCount
			};
		}
	}
}
