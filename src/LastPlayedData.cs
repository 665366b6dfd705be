using System.Collections.Generic;

/// <summary>
/// The last played level with its chapter (a copy from the level collection) and what
/// ProgressManager knows about that chapter. The ids are positions in chapter.levels.
/// </summary>
public class LastPlayedData
{
	public LevelCollectionChapter chapter;
	// { enabled, progress, storyProgress }
	public float[] progressInfo;
	public bool AllGameplayLevelsPlayed;
	public bool isAllowedToPlayLastStoryLevel;
	public bool isLastStoryLevelPlayed;
	public int lastPlayedId;
	public int nextLevelId;
	public int storyLevelId;

	public LastPlayedData(KeyValuePair<LevelCollectionChapter, int> container)
	{
		chapter = container.Key;
		lastPlayedId = container.Value;
		progressInfo = ProgressManager.GetProgressInfo(chapter);

		bool[] info = ProgressManager.GetInfoAboutChapter(chapter);
		AllGameplayLevelsPlayed = info[0];
		isAllowedToPlayLastStoryLevel = info[2];
		isLastStoryLevelPlayed = info[3];

		nextLevelId = ProgressManager.GetNextLevel(container);
		// Each chapter ends with its story level.
		storyLevelId = chapter.levels.Count - 1;
	}

	public LevelCollectionLevel GetLastPlayedLevel()
	{
		return chapter.levels[lastPlayedId];
	}

	public LevelCollectionLevel GetNextLevel()
	{
		return chapter.levels[nextLevelId];
	}

	public LevelCollectionLevel GetStoryLevel()
	{
		return chapter.levels[storyLevelId];
	}
}
