/*
 * Holds the game's levels as chapters of levels plus levels in no chapter, and answers lookups by
 * name, id and guid. The data comes from a prefab under Resources, either as that prefab's own
 * component through LoadByPrefab or into this component through Load; both drop chapters without
 * levels and, when no startup level is set, use the first level of the first chapter left. The
 * name, id and guid lookups search chapters in order and return the first match; unbound levels
 * are reached only through GetAllLevels. Some methods return copies of chapters with cloned
 * levels, the others the stored objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class LevelCollectionContainer : MonoBehaviour
{
	public static string LEVELPREFABPATH = "LevelCollection/LevelCollectionData";

	public List<LevelCollectionChapter> chapters = new List<LevelCollectionChapter>();
	public List<LevelCollectionLevel> unboundLevels = new List<LevelCollectionLevel>();

	public LevelCollectionLevel startupLevel;

	/// <summary>
	/// Searches chapters only; unbound levels never match, and of two levels sharing a name the
	/// first one wins.
	/// </summary>
	public string GetSceneGUIDByName(string levelName)
	{
		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (level.name == levelName)
				{
					return level.guid;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// A level keeps id -1 unless it is set, so asking for -1 returns the guid of the first such
	/// level.
	/// </summary>
	public string GetSceneGUIDById(int id)
	{
		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (level.id == id)
				{
					return level.guid;
				}
			}
		}

		return null;
	}

	public LevelCollectionLevel GetLevelByGUID(string guid)
	{
		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (level.guid == guid)
				{
					return level;
				}
			}
		}

		return null;
	}
	/// <summary>
	/// Returns a copy of the chapter holding the level, with every level cloned, paired with the
	/// level's index in it; e.g. the third level gives index 2. With no match the pair is (null,
	/// -1).
	/// </summary>
	public KeyValuePair<LevelCollectionChapter, int> GetLevelAndChapterByLevelGUID(string guid)
	{
		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			for (int i = 0; i < chapter.levels.Count; i++)
			{
				if (chapter.levels[i].guid == guid)
				{
					return new KeyValuePair<LevelCollectionChapter, int>(

						new LevelCollectionChapter()
						{
							displayName = chapter.displayName,
							guid = chapter.guid,
							levels = chapter.levels.Select((level) =>
							{
								return level.Clone();
							}).ToList()
						},

						i);
				}
			}
		}

		return new KeyValuePair<LevelCollectionChapter, int>(null, -1);
	}

	/// <summary>
	/// An index outside 0 to chapters.Count - 1 makes the List indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public LevelCollectionChapter CloneChapter(int index)
	{
		LevelCollectionChapter chapter = this.chapters[index];

		return new LevelCollectionChapter()
		{
			displayName = chapter.displayName,
			guid = chapter.guid,
			levels = chapter.levels.Select((level) =>
			{
				return level.Clone();
			}).ToList()
		};
	}
	
	/// <summary>
	/// Returns { chapter index, level index }, e.g. { 1, 0 } for the first level of the second
	/// chapter, or null with no match.
	/// </summary>
	public int[] GetChapterIndicesByLevelGUID(string guid)
	{
		for (int i = 0; i < this.chapters.Count; i++)
		{
			for (int j = 0; j < this.chapters[i].levels.Count; j++)
			{
				if (this.chapters[i].levels[j].guid == guid)
				{
					return new int[] { i, j };
				}
			}
		}

		return null;
	}
	public LevelCollectionLevel GetLevelInChapterByGUID(LevelCollectionChapter chapter, string guid)
	{
		foreach (LevelCollectionLevel level in chapter.levels)
		{
			if (level.guid == guid)
			{
				return level;
			}
		}

		return null;
	}

	/// <summary>
	/// The hollow copy is built on the parameterless constructor, so its levels list is empty
	/// rather than null; pass false to get the stored chapter itself.
	/// </summary>
	public LevelCollectionChapter GetChapterByGUID(string guid, bool hollowCopy = true)
	{
		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			if (chapter.guid == guid)
			{
				if (hollowCopy)
				{
					return new LevelCollectionChapter()
					{
						displayName = chapter.displayName,
						guid = chapter.guid
					};
				}
				else
				{
					return chapter;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The first pass sizes the array to the total level count and the second fills it in chapter
	/// order, the same order GetChapterLevelNamesList gives.
	/// </summary>
	public string[] GetChapterLevelNames()
	{
		int count = 0;

		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			count += chapter.levels.Count;
		}

		string[] levels = new string[count];

		count = 0;

		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				levels[count] = level.name;
				count++;
			}
		}

		return levels;
	}
	public List<string> GetChapterLevelNamesList()
	{
		List<string> levels = new List<string>();

		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				levels.Add(level.name);
			}
		}

		return levels;
	}

	/// <summary>
	/// Chapter levels come first, then the unbound ones when onlyChapters is false; the returned
	/// list is new but holds the stored level objects.
	/// </summary>
	public List<LevelCollectionLevel> GetAllLevels(bool onlyChapters = true)
	{
		List<LevelCollectionLevel> levels = new List<LevelCollectionLevel>();

		foreach (LevelCollectionChapter chapter in this.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				levels.Add(level);
			}
		}

		if (!onlyChapters)
		{
			foreach (LevelCollectionLevel level in this.unboundLevels)
			{
				levels.Add(level);
			}
		}

		return levels;
	}

	public static LevelCollectionContainer LoadByPrefab()
	{
		GameObject levelPrefabScript = Resources.Load(LEVELPREFABPATH, typeof(GameObject)) as GameObject;
		LevelCollectionContainer container = null;

		if (levelPrefabScript != null && levelPrefabScript.GetComponent<LevelCollectionContainer>())
		{
			// This is the component on the loaded prefab asset, so the list changes below are made
			// on it, and the returned container is that same component.
			container = levelPrefabScript.GetComponent<LevelCollectionContainer>();

			List<LevelCollectionChapter> cleanChapters = new List<LevelCollectionChapter>();
			List<LevelCollectionLevel> cleanUnboundLevels = new List<LevelCollectionLevel>();

			for (int i = 0; i < container.unboundLevels.Count; i++)
			{
				LevelCollectionLevel level = container.unboundLevels[i];
				cleanUnboundLevels.Add(level);
			}

			// Every level is kept; the only filter is that chapters with no levels are left out.
			// Kept chapters get a new levels list but stay the same objects.
			for (int i = 0; i < container.chapters.Count; i++)
			{
				LevelCollectionChapter chapter = container.chapters[i];
				List<LevelCollectionLevel> cleanChapterLevels = new List<LevelCollectionLevel>();

				for (int j = 0; j < chapter.levels.Count; j++)
				{
					LevelCollectionLevel level = chapter.levels[j];
					cleanChapterLevels.Add(level);
				}

				if (cleanChapterLevels.Count > 0)
				{
					chapter.levels = cleanChapterLevels;
					cleanChapters.Add(chapter);
				}
			}

			container.unboundLevels = cleanUnboundLevels;
			container.chapters = cleanChapters;

			// Falls back to the first level of the first kept chapter, which always has one; with
			// no chapter kept, startupLevel stays null.
			if (container.startupLevel == null)
			{
				if (container.chapters.Count > 0)
				{
					if (container.chapters[0].levels.Count > 0)
					{
						container.startupLevel = container.chapters[0].levels[0];
					}
				}
			}
		}
		else
		{
			// Without the prefab, the container is added to a new GameObject that is kept across
			// scene loads, as the engine makes components only through AddComponent.
			container = new GameObject("LevelCollectionContainer").AddComponent<LevelCollectionContainer>();
			DontDestroyOnLoad(container.gameObject);
			container.chapters = new List<LevelCollectionChapter>();
			container.unboundLevels = new List<LevelCollectionLevel>();
		}

		return container;
	}

	/// <summary>
	/// Does the same filtering as LoadByPrefab but stores the result in this component, whose lists
	/// then refer to the prefab's chapter and level objects; without the prefab both lists are
	/// emptied and startupLevel is left as it was.
	/// </summary>
	public void Load()
	{
		GameObject levelPrefabScript = Resources.Load(LEVELPREFABPATH, typeof(GameObject)) as GameObject;

		if (levelPrefabScript != null && levelPrefabScript.GetComponent<LevelCollectionContainer>())
		{
			LevelCollectionContainer container = levelPrefabScript.GetComponent<LevelCollectionContainer>();

			List<LevelCollectionChapter> cleanChapters = new List<LevelCollectionChapter>();
			List<LevelCollectionLevel> cleanUnboundLevels = new List<LevelCollectionLevel>();

			for (int i = 0; i < container.unboundLevels.Count; i++)
			{
				LevelCollectionLevel level = container.unboundLevels[i];
				cleanUnboundLevels.Add(level);
			}

			for (int i = 0; i < container.chapters.Count; i++)
			{
				LevelCollectionChapter chapter = container.chapters[i];
				List<LevelCollectionLevel> cleanChapterLevels = new List<LevelCollectionLevel>();

				for (int j = 0; j < chapter.levels.Count; j++)
				{
					LevelCollectionLevel level = chapter.levels[j];
					cleanChapterLevels.Add(level);
				}

				if (cleanChapterLevels.Count > 0)
				{
					chapter.levels = cleanChapterLevels;
					cleanChapters.Add(chapter);
				}
			}

			this.unboundLevels = cleanUnboundLevels;
			this.chapters = cleanChapters;
			this.startupLevel = container.startupLevel;

			if (startupLevel == null)
			{
				if (this.chapters.Count > 0)
				{
					if (this.chapters[0].levels.Count > 0)
					{
						this.startupLevel = this.chapters[0].levels[0];
					}
				}
			}
		}
		else
		{
			this.chapters = new List<LevelCollectionChapter>();
			this.unboundLevels = new List<LevelCollectionLevel>();
		}
	}
}
