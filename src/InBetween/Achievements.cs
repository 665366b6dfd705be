/*
 * Keeps shared read-only Achievement objects, each built once from an id string and, for A09 and
 * A13, also from a second number passed to its constructor.
 */
using RenbeVo;

namespace InBetween
{
	public static class Achievements
	{
		public static readonly Achievement A00_AllLevels = new Achievement("A00_AllLevels");
		public static readonly Achievement A08_OneMindImage = new Achievement("A08_OneMindImage");
		// One item per mind image (MindImage.mindImageID 0..N-1).
		public static readonly Achievement A09_AllMindImages = new Achievement("A09_AllMindImages", 7);
		public static readonly Achievement A11_Credits = new Achievement("A11_Credits");
		public static readonly Achievement A13_DeathCount = new Achievement("A13_DeathCount", 100);
	}
}
