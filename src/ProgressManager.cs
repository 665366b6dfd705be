using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

	/**
	 * Wrapper class for the current game progress.
	 * The lCollection is needed, to perform sanity checks on the save file
	 * and create the pCollection.
	 *
	 * The view part should therefore use the pCollection to show the current progress.
	 **/
	public static class ProgressManager
	{
		/// <summary>
		/// Stored separately from the progress string so it survives changes to progress data.
		/// </summary>
		private const string lastPlayedLevelKey = "InBetweenLastPlayedLevel";

		//container holds, everything we have already seen
		public static ProgressCollection pCollection;

		//container on scene layout
		public static LevelCollectionContainer lCollection;

		/// <summary>
		/// Runs on first access to any member; both collections then exist for the rest of the
		/// session.
		/// </summary>
		static ProgressManager()
		{
			lCollection = LevelCollectionContainer.LoadByPrefab();
			pCollection = new ProgressCollection(lCollection);
		}

		//set every level played
		public static void SetAllPlayed()
		{
			List<LevelCollectionLevel> levels = lCollection.GetAllLevels(true);

			foreach(LevelCollectionLevel level in levels)
			{
				pCollection.AddLevel(level.guid);
			}
		}

		public static void SetLastPlayedLevel(int id = -1)
		{
			if(id == -1)
			{
				// -1 means the scene that is currently loaded.
				id = Application.loadedLevel;
			}
			string guid = lCollection.GetSceneGUIDById(id);

			if(guid != null)
			{
				KeyValuePair<LevelCollectionChapter, int> container = lCollection.GetLevelAndChapterByLevelGUID(guid);

				float[] progress = pCollection.GetInfo(container.Key);

				if(progress == null) return;

				//chapter has to be unlocked
				if(progress[0] == 1f)
				{
					StorageInspector.repository.SetString(lastPlayedLevelKey, guid);
				}
			}
		}

		public static string GetRawProgress()
		{
			return pCollection.GetRawProgress();
		}

		public static void Delete()
		{
			StorageInspector.repository.DeleteKey(lastPlayedLevelKey);
			pCollection.Delete();
		}

		public static LastPlayedData GetLastPlayedData()
		{
			KeyValuePair<LevelCollectionChapter, int> container = GetLastPlayedChapterAndLevel();
			if(container.Key != null && container.Value != -1)
			{
				return new LastPlayedData(container);
			}

			return null;
		}

		public static KeyValuePair<LevelCollectionChapter, int> GetLastPlayedChapterAndLevel()
		{
			//search in entire lCollection because we keep track of the scenes in only one place
			string guid = GetLastPlayedGUID();
			if(guid != null)
			{
				return lCollection.GetLevelAndChapterByLevelGUID(guid);
			}
			return new KeyValuePair<LevelCollectionChapter, int>(null, -1); //default
		}
		//id of chapter first level
		public static int[] GetLastPlayedChapterIndices()
		{
			string guid = GetLastPlayedGUID();
			if(guid != null)
			{
				return lCollection.GetChapterIndicesByLevelGUID(guid);
			}
			return null; //default
		}
		//id of registered level
		public static string GetLastPlayedGUID()
		{
			string guid = StorageInspector.repository.GetString(lastPlayedLevelKey, null);
			// An empty stored string is treated the same as no value.
			return (guid == string.Empty) ? null : guid;
		}

		public static LevelCollectionLevel GetNextLevel(int id = -1, bool onlyGameplay = true)
		{
			if(id == -1)
			{
				id = Application.loadedLevel;
			}
			return GetNextLevel(lCollection.GetSceneGUIDById(id), onlyGameplay);
		}

		public static LevelCollectionLevel GetNextLevel(string guid = null, bool onlyGameplay = true)
		{
			if(guid != null)
			{
				return pCollection.GetNextLevel(guid, onlyGameplay);
			}
			return null;
		}

		public static int GetNextLevel(KeyValuePair<LevelCollectionChapter, int> container, bool onlyGameplay = true)
		{
			return pCollection.GetNextLevel(container, onlyGameplay);
		}

		/// <summary>
		/// Returns a scene id, or -1 if nothing was played or no next level exists.
		/// </summary>
		public static int ContinueFromLastPlayed(bool onlyGameplay = true)
		{
			KeyValuePair<LevelCollectionChapter, int> container = GetLastPlayedChapterAndLevel();
			if(container.Key != null && container.Value != -1)
			{
				//if story level, return
				if(container.Key.levels[container.Value].name.Contains("_story_"))
					return container.Key.levels[container.Value].id; //iLevel[2]
				else //if level was completed, find next uncompleted level
				{
					if(pCollection.isLevelCompleted(container))
					{
						LevelCollectionLevel level = pCollection.GetNextLevel(container.Key.levels[container.Value].guid, onlyGameplay);
						return (level != null) ? level.id : -1;
					}
					else //is not completed
					{
						return container.Key.levels[container.Value].id; //iLevel[2]
					}

				}


			}

			return -1;

		}

		public static void AddLevel(int id = -1)
		{
			if(id == -1)
			{
				id = Application.loadedLevel;
			}
			string guid = lCollection.GetSceneGUIDById(id);

			if(guid != null)
			{
				pCollection.AddLevel(guid);
				LogAllInfos();
			}
		}

		/// <summary>
		/// Returns [all gameplay levels done, only the closing story level missing, story threshold
		/// reached in an enabled chapter, closing story level completed]; null when the chapter has
		/// no progress.
		/// </summary>
		public static bool[] GetInfoAboutChapter(LevelCollectionChapter lChapter)
		{
			bool[] info = new bool[4];
			foreach(LevelCollectionChapter pChapter in pCollection.chapters)
			{
				if(pChapter.guid == lChapter.guid)
				{

					//1:all completed
					//first, count gamePlayLevels
					int lCompleted = 0;
					foreach(LevelCollectionLevel lLevel in lChapter.levels)
					{
						if(!lLevel.name.Contains("_story_"))
						{
							lCompleted++;
						}
					}

					//second, count pCollection gameplayLevels
					int pCompleted = 0;
					foreach(LevelCollectionLevel pLevel in pChapter.levels)
					{
						if(!pLevel.name.Contains("_story_"))
						{
							pCompleted++;
						}
					}
					//third, compare them
					if(lCompleted == pCompleted)
					{
						info[0] = true;
					}
					else
					{
						info[0] = false;
					}


					//2:RigasStory
					//assumption: chapter is not completed, otherwise the last story level is always in it
					//or rather there's only one story level at the end.
					if(pChapter.levels.Count == lChapter.levels.Count-1)
					{
						LevelCollectionLevel lLast = lChapter.levels[lChapter.levels.Count-1];
						if(lLast.name.Contains("_story_"))
						{
							bool found = false;
							foreach(LevelCollectionLevel pLevel in pChapter.levels)
							{
								if(lLast.guid == pLevel.guid)
								{
									found = true;
									break;
								}
							}

							if(!found)
							{
								info[1] = true;
							}
						}
						else
						{
							Debug.LogWarning("there is no last story level in ProgressCollection");
						}
					}


					//3:RigasQuestion
					for(int i = 0; i < pCollection.chapters.Count; i++)
					{
						if(lChapter.guid == pCollection.chapters[i].guid && pCollection.storyProgress[i] == 1f && pCollection.enabled[i] == 1f)
						{
							info[2] = true;
							break;
						}
					}
					//4:lastChapterAvailable
					LevelCollectionLevel last = lChapter.levels[lChapter.levels.Count-1];
					if(last.name.Contains("_story_"))
					{
						foreach(LevelCollectionLevel pLevel in pChapter.levels)
						{
							if(last.guid == pLevel.guid)
							{
								info[3] = true;
								break;
							}
						}
					}
					else
					{
						Debug.LogWarning("there is no last story level in ProgressCollection");
					}
					return info;
				}
			}
			return null;
		}

		public static float[] GetProgressInfo(LevelCollectionChapter chapter)
		{
			return pCollection.GetInfo(chapter);
		}


		//--------------------------------------------
		public static void LogAllInfos()
		{
		}
	}
