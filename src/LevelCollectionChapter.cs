/*
 * Serializable chapter with a display name, a guid and an ordered list of levels, plus counts that
 * split those levels into story and gameplay ones.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelCollectionChapter
{
	public string guid;
	public string displayName;

	public List<LevelCollectionLevel> levels;

	public LevelCollectionChapter()
	{
		this.displayName = "";
		this.levels = new List<LevelCollectionLevel>();
	}
	public LevelCollectionChapter(string displayName)
	{
		this.displayName = displayName;
		this.levels = new List<LevelCollectionLevel>();
	}
	/// <summary>
	/// Keeps the passed list itself, so later changes to that list show in the chapter.
	/// </summary>
	public LevelCollectionChapter(List<LevelCollectionLevel> levels, string displayName = "")
	{
		this.displayName = displayName;
		this.levels = levels;
	}

	public int levelCount
	{
		get
		{
			return this.levels.Count;
		}
	}
	public int gameplayLevelCount
	{
		get
		{
			return this.levelCount - this.storyLevelCount;
		}
	}
	/// <summary>
	/// Counts levels whose name contains "_story_"; e.g. 10 levels with 3 such names give 3 here
	/// and 7 for gameplayLevelCount.
	/// </summary>
	public int storyLevelCount
	{
		get
		{
			int count = 0;

			foreach (LevelCollectionLevel level in levels)
			{
				if (level.name.Contains("_story_"))
					count++;
			}

			return count;
		}
	}
}
