/*
 * Keeps the player's completed levels per chapter and persists them as one string under a fixed
 * key in StorageInspector.repository. Load parses that string against lCollection and drops
 * unknown chapters and levels. ReorganizeChapters then puts the chapters in lCollection order, and
 * UpdateLevelStatus fills the progress, storyProgress and enabled lists. AddLevel is the write
 * path: it appends a level, recomputes status, saves and checks the all-levels achievement. The
 * GetNextLevel methods walk lCollection chapters and use stored progress to skip story levels or
 * levels already completed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

	/**
	 * Container to hold all levels and relevant meta data of each instance (chapter, storyChapter,...)
	 * Should reflect LevelContainer, since the stored data is checked against the scene data and is
	 * manipulated in case of inconsistencies.
	 **/
	public class ProgressCollection
	{
		private const string key = "InBetweenProgress";

		/// <summary>
		/// chapters, progress, storyProgress and enabled are kept index-aligned, so entry i of each
		/// list describes the same chapter. progress values are fractions, while enabled holds 0 or
		/// 1.
		/// </summary>
		public List<LevelCollectionChapter> chapters;
		public List<float> progress;
		public List<float> storyProgress;
		public List<float> enabled;
		private LevelCollectionContainer lCollection;

		public ProgressCollection(LevelCollectionContainer lCollection)
		{
			this.lCollection = lCollection;
 			Load();
		}

		//indexOf by guid
		public int GetChapterIndexByGUID(string chapterGuid)
		{
			// Returns a position in the stored chapters, not in lCollection, or -1 when the
			// chapter has no stored progress.
			for(int i = 0; i < chapters.Count; i++)
				if(chapters[i].guid == chapterGuid)
					return i;
			return -1;
		}

		//indexOf by guid
	 	public int GetLevelIndexByGUID(string levelGuid, int chapterIndex)
		{
			for(int i = 0; i < chapters[chapterIndex].levels.Count; i++)
				if(chapters[chapterIndex].levels[i].guid == levelGuid)
					return i;
			return -1;
		}

		public string GetRawProgress()
		{
			return StorageInspector.repository.GetString(key, string.Empty);
		}

		public void Delete()
		{
			StorageInspector.repository.DeleteKey(key);
		}

		public void Load()
		{
			chapters = new List<LevelCollectionChapter>();
			progress = new List<float>();
			storyProgress = new List<float>();
			enabled = new List<float>();
			string dataString = StorageInspector.repository.GetString(key, string.Empty);
			// The stored format is chapterGuid;levelGuid,levelGuid with chapters joined by '&', as
			// written by Save, e.g. A;l1,l2&B;l3.
			string[] oChapters = dataString.Split('&');

			foreach(string oChapter in oChapters)
			{
				string[] chapterArray = oChapter.Split(';');

				string chapterGuid = chapterArray[0];

				LevelCollectionChapter chapter = lCollection.GetChapterByGUID(chapterGuid, true);

				if(chapter != null)
				{
					string[] levelsArray = chapterArray[1].Split(',');

					if(levelsArray.Length > 0)
					{

						//add all gameplay levels
						foreach(string levelGuid in levelsArray)
						{
							// Level guids that lCollection does not know are skipped, so such
							// entries are gone after the next Save.
							LevelCollectionLevel level = lCollection.GetLevelByGUID(levelGuid);
							if(level != null)
								chapter.levels.Add(level);
						}

						chapters.Add(chapter);
						// Zero placeholders keep the three status lists the same length as
						// chapters, so UpdateLevelStatus can assign by index.
						progress.Add(0f);
						storyProgress.Add(0f);
						enabled.Add(0f);
					}
				}
			}

			// Sorting must come before UpdateLevelStatus, which pairs chapters[i] with
			// lCollection.chapters[i].
			ReorganizeChapters();

			UpdateLevelStatus();

			if(chapters.Count == 0)
			{
				// With no stored progress, the first level of the first chapter is added, which
				// also saves it.
				AddLevel(lCollection.chapters[0].levels[0].guid);
			}
		}

		/// <summary>
		/// Sorts stored chapters into lCollection order. store is filled in lCollection order, so
		/// each entry's position in it is its slot in the list of matched chapters.
		/// </summary>
		private void ReorganizeChapters()
		{
			// Example: stored [C, A] with lCollection [A, B, C] gives store [(0,A),(2,C)] and
			// chapters [A, C]. A stored chapter missing from lCollection is dropped, and only the
			// first stored match per lCollection chapter is kept.
			List<LevelCollectionChapter> newChapters = new List<LevelCollectionChapter>();
			//store[sceneIndex] = PairOf<ChapterIndex, Chapter>
			List<KeyValuePair<int, LevelCollectionChapter>> store = new List<KeyValuePair<int, LevelCollectionChapter>>();
			for(int i = 0; i < lCollection.chapters.Count; i++)
			{
				for(int j = 0; j < chapters.Count; j++)
				{
					if(chapters[j].guid == lCollection.chapters[i].guid)
					{
						newChapters.Add(null);
						store.Add(new KeyValuePair<int, LevelCollectionChapter>(i, chapters[j]));
						break;
					}
				}
			}

			foreach(KeyValuePair<int, LevelCollectionChapter> container in store)
			{
				newChapters[store.IndexOf(container)] = container.Value;
			}

			chapters = newChapters;
		}

		//returns ...
		//left to unlock next chapter, not the level itself
		public int GetLevelsLeftCount(string guid)
		{
			int[] index = lCollection.GetChapterIndicesByLevelGUID(guid);
			// Needs 75% of the chapter's levels, and the cast truncates: 10 levels with 5
			// completed gives 7.5 - 5 = 2.5, returned as 2. The result turns negative once more
			// levels than required are completed. index[0] is also used on the stored list,
			// relying on stored chapters following lCollection order.
			float requiredCount = (lCollection.chapters[index[0]].levelCount*0.75f);
			float completedCount = chapters[index[0]].levelCount;
			return (int)(requiredCount - completedCount);
		}

		//Updates only "levelsCompleted", "unlocked" and "sceneCompleted", not "timeCompleted"
		public void UpdateLevelStatus()
		{
			for(int i = 0; i < chapters.Count; i++)
			{
				// Relies on the stored chapters being a prefix of lCollection. A guid mismatch at
				// index i only logs a warning and leaves that chapter's status untouched.
				LevelCollectionChapter lcChapter = lCollection.chapters[i];
				LevelCollectionChapter pcChapter = chapters[i];

				if(lcChapter.guid == pcChapter.guid)
				{
					LevelCollectionLevel lcLast = lcChapter.levels[lcChapter.levels.Count-1];

					//percentage
					if(lcLast.name.Contains("_story_"))
					{
						// The trailing story level is excluded, and 75% of the remaining levels
						// counts as full. Example: 9 levels with 6 completed gives 6 / (8 * 0.75)
						// = 1, while progress is 6 / 9, about 0.67.
						storyProgress[i] = Mathf.Clamp01(pcChapter.levels.Count / ((lcChapter.levels.Count-1) * 0.75f));
						progress[i] = pcChapter.levels.Count / (float)lcChapter.levels.Count;
					}
					else
					{
						storyProgress[i] = 1;
						progress[i] = pcChapter.levels.Count / (float)lcChapter.levels.Count;
					}

					//enabled
					// first chapter should always be available?
					if(i == 0)
					{
						enabled[i] = 1;
					}

					//set status of next chapter ?
					if(i+1 < chapters.Count)
					{
						//if the chapter's last level is a story level ..
						if(lcLast.name.Contains("_story_"))
						{
							// The next chapter opens only when the closing story level is among
							// the completed ones; without a trailing story level it opens
							// unconditionally. Chapters not yet stored get no enabled entry.
							bool found = false;
							foreach(LevelCollectionLevel lcLevel in pcChapter.levels)
							{
								if(lcLast.guid == lcLevel.guid)
								{
									found = true;
									break;
								}
							}

							if(found)
							{
								enabled[i+1] = 1;
							}
							else
							{
								enabled[i+1] = 0;
							}

						}
						else //if the chapter's last level is not a story level, the next is unlocked
						{
							enabled[i+1] = 1;
						}

					}
				}
				else
				{
					Debug.LogWarning("Inconsistency in game progress detected!");
				}
			}
		}
		//---
		public float[] GetInfo(LevelCollectionChapter chapter)
		{
			for(int i = 0; i < chapters.Count; i++)
			{
				if(chapters[i].guid == chapter.guid)
				{
					// The order is enabled, progress, storyProgress; the result is null when the
					// chapter has no stored progress.
					return new float[] { enabled[i], progress[i], storyProgress[i] };
				}
			}
			return null;
		}
		//---
		public float[] GetInfo(int index)
		{
			if(index >= 0 && index < chapters.Count)
				return new float[] { enabled[index], progress[index], storyProgress[index] };
			return null;
		}
		//---

		public string[] GetCompletedLevelGUIDs(LevelCollectionChapter chapter)
		{
			int i = GetChapterIndexByGUID(chapter.guid);
			if(i > -1)
			{
				List<LevelCollectionLevel> levels = chapters[i].levels;
				string[] guids = new string[levels.Count];
				for(int j = 0; j < levels.Count; j++)
				{
					guids[j] = levels[j].guid;
				}
				return guids;
			}
			return null;
		}

		public bool AllLevelsCompleted()
		{
			int levelsTotal = 0; int levelsPlayed = 0;

			foreach(LevelCollectionChapter chapter in lCollection.chapters)
				levelsTotal += chapter.levelCount;

			foreach(LevelCollectionChapter chapter in chapters)
				levelsPlayed += chapter.levelCount;

			if(levelsTotal == levelsPlayed)
				return true;
			return false;
		}

		/**
		 * This method paricularly checks for all chapters,
		 * and returns the next of the given level, which does not
		 * need to be in the progress.
		 **/
		public LevelCollectionLevel GetNextLevel(string guid, bool onlyGameplay = true)
		{
			int[] index = lCollection.GetChapterIndicesByLevelGUID(guid);

			if(index != null)
			{
				//next index in the scene, not chapter
				int iLevel = index[1]+1;
				int iChapter = index[0]+1;

				if(onlyGameplay)
				{
					// Past the chapter end, it moves to the first level of the next chapter if
					// that chapter has levels, and otherwise wraps to the very first level.
					if(iLevel >= lCollection.chapters[index[0]].levels.Count)
					{
						if(iChapter < lCollection.chapters.Count && lCollection.chapters[iChapter].levelCount > 0)
							return lCollection.chapters[iChapter].levels[0];
						else //last level, get first
							return lCollection.chapters[0].levels[0];
					}
					else
					{
						// A clone of the scene chapter is passed so that the overload returns an
						// index into this full level list, which is then dereferenced.
						KeyValuePair<LevelCollectionChapter, int> container =
							new KeyValuePair<LevelCollectionChapter, int>(lCollection.CloneChapter(index[0]), index[1]);
						return container.Key.levels[GetNextLevel(container, true)];
					}
				}
				else
				{
					if(iLevel >= lCollection.chapters[index[0]].levels.Count)
					{
						if(iChapter < lCollection.chapters.Count && lCollection.chapters[iChapter].levelCount > 0)
							return lCollection.chapters[iChapter].levels[0];
						else //last level, get first
							return lCollection.chapters[0].levels[0];
					}
					else
					{
						return lCollection.chapters[index[0]].levels[iLevel];
					}
				}
			}
			Debug.LogError(" The requested level guid could not be found in the lCollection.");
			return null;
		}

		/**
		 * This method checks if the progress (of level) container is inside
		 * the progress manager, if so it returns the next index. If not then
		 * it jumps to the first level.
		 **/
		public int GetNextLevel(KeyValuePair<LevelCollectionChapter, int> container, bool onlyGameplay = true)
		{
			//searching the chapter
			int chapterIndex = GetChapterIndexByGUID(container.Key.guid);

			if(chapterIndex != -1)
			{
				if(onlyGameplay)
				{
					//count all story levels
					int numStoryLevels = 0;
					foreach(LevelCollectionLevel level in container.Key.levels)
					{
						if(level.name.Contains("_story_"))
						{
							numStoryLevels++;
						}
					}

					// A chapter with every level stored looks for the next gameplay level.
					// Otherwise it searches for the next gameplay level not yet completed.
					if(progress[chapterIndex] != 1f)
						return FindNextUncompletedLevelRecursive(container, chapterIndex, numStoryLevels, 0, -1);
					else
						return FindNextGamePlayLevelRecursive(container, chapterIndex, -1);
				}
				else
				{
					int nextIndex = container.Value+1;

					if(nextIndex >= container.Key.levels.Count)
						return 0;
					else
						return nextIndex;
				}
			}
			Debug.LogError("the chapter was not found in the progress manager!");
			return -1;
		}

		/// <summary>
		/// Steps forward from container.Value, wrapping to 0, and skips story levels. Example: with
		/// levels [g0, g1, s2] and a start at 1, it reaches s2, recurses, wraps to 0 and returns 0.
		/// </summary>
		private int FindNextGamePlayLevelRecursive(KeyValuePair<LevelCollectionChapter, int> container, int chapterIndex, int nextIndex = -1)
		{
			if(nextIndex == -1)
				nextIndex = container.Value;

			nextIndex++;

			if(nextIndex >= container.Key.levels.Count)
			{
				nextIndex = 0;
			}

			if(!container.Key.levels[nextIndex].name.Contains("_story_"))
			{
				return nextIndex;
			}

			return FindNextGamePlayLevelRecursive(container, chapterIndex, nextIndex);

		}

		/// <summary>
		/// Steps forward like FindNextGamePlayLevelRecursive, but also skips gameplay levels
		/// already in the stored chapter. Story levels passed are counted. Once more have been seen
		/// than the chapter holds, the scan has lapped the chapter, so it hands over to the plain
		/// gameplay search from there.
		/// </summary>
		private int FindNextUncompletedLevelRecursive(KeyValuePair<LevelCollectionChapter, int> container,
			int chapterIndex,
			int numStoryLevels, int foundStoryLevels = 0, int nextIndex = -1)
		{
			if(nextIndex == -1)
				nextIndex = container.Value;


			nextIndex++;

			if(nextIndex >= container.Key.levels.Count)
			{
				nextIndex = 0;
			}

			if(!container.Key.levels[nextIndex].name.Contains("_story_"))
			{
				bool found = false;

				foreach(LevelCollectionLevel level in chapters[chapterIndex].levels)
				{
					if(level.guid == container.Key.levels[nextIndex].guid)
					{
						found = true;
						break;
					}
				}

				if(!found)
				{
					return nextIndex;
				}

				return FindNextUncompletedLevelRecursive(container, chapterIndex, numStoryLevels, foundStoryLevels, nextIndex);
			}


			foundStoryLevels++;


			if(foundStoryLevels > numStoryLevels)
			{
				return FindNextGamePlayLevelRecursive(container, chapterIndex, nextIndex);
			}

			return FindNextUncompletedLevelRecursive(container, chapterIndex, numStoryLevels, foundStoryLevels, nextIndex);
		}

		public bool isLevelCompleted(KeyValuePair<LevelCollectionChapter, int> container)
		{
			//searching the chapter
			foreach(LevelCollectionChapter chapter in chapters)
			{
				if(chapter.guid == container.Key.guid)
				{

					//sanity check
					foreach(LevelCollectionLevel level in chapter.levels)
					{
						// True only if the level at container.Value is among the completed levels
						// of the matching stored chapter.
						if(level.guid == container.Key.levels[container.Value].guid)
							return true;
					}


				}
			}

			return false;
		}
		///////////////////////////////////////////////////////////////////

		public void AddLevel(string guid)
		{
			KeyValuePair<LevelCollectionChapter, int> container = lCollection.GetLevelAndChapterByLevelGUID(guid);

			if(container.Key != null && container.Value != -1)
			{
				foreach(LevelCollectionChapter chapter in chapters)
				{
					if(chapter.guid == container.Key.guid)
					{

						//sanity check
						bool found = false;
						foreach(LevelCollectionLevel level in chapter.levels)
						{
							if(level.guid == container.Key.levels[container.Value].guid)
							{
								found = true;
								break;
							}
						}

						// Duplicates are skipped, so repeated calls for a completed level neither
						// save nor re-check the achievement.
						if(!found)
						{
							chapter.levels.Add(container.Key.levels[container.Value]);
							UpdateLevelStatus();
							Save();
							TryUnlockAllLevelsCompletedAchievement();
						}

						return;
					}
				}

				//chapter was not found, creating..
				if(lCollection.chapters[chapters.Count].guid == container.Key.guid)
				{
					// Reached only when the level's chapter is the next one in lCollection order,
					// which keeps stored chapters a prefix. Example: with chapters 0 and 1 stored,
					// a level from chapter 3 is compared with chapter 2's guid and dropped.
					LevelCollectionChapter tmp = new LevelCollectionChapter();
					tmp.displayName = container.Key.displayName;
					tmp.guid = container.Key.guid;

					tmp.levels = new List<LevelCollectionLevel>();
					tmp.levels.Add(container.Key.levels[container.Value]);

					chapters.Add(tmp);
					progress.Add(0F);
					storyProgress.Add(0F);
					enabled.Add(0F);
					ReorganizeChapters();
					UpdateLevelStatus();
					Save();
					TryUnlockAllLevelsCompletedAchievement();
				}

				return;
			}
		}

		public void TryUnlockAllLevelsCompletedAchievement()
		{
			if(AllLevelsCompleted())
			{
				InBetween.Achievements.A00_AllLevels.Unlock();
			}
		}

		//---
		public void Save()
		{
			// Writes the format Load reads: chapter A with l1, l2 and chapter B with l3 become
			// A;l1,l2&B;l3, in stored chapter order.
			string dataString = string.Empty;

			for(int i = 0; i < chapters.Count; i++)
			{
				LevelCollectionChapter chapter = chapters[i];

				if(i > 0)
					dataString += "&";

				//save guid
				dataString += chapter.guid + ";";

				for(int j = 0; j < chapter.levels.Count; j++)
				{
					if(j > 0)
						dataString += ",";

					LevelCollectionLevel level = chapter.levels[j];
					//--------------------

					dataString += level.guid;

				}
			}
			StorageInspector.repository.SetString(key, dataString);
		}

	}
