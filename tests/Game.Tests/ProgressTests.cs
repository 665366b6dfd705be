/*
 * Checks the progress bookkeeping against the level collection loaded from its prefab: completing
 * levels, unlocking chapters, tracking the last played level, finding the next level, storing
 * progress in the cloud variable string, and achievements. ProgressManager holds the level
 * collection and the progress in static fields, so the constructor sets both before any test calls
 * into it. Restart rebuilds them from whatever is stored, which is how a test imitates a new
 * launch. Level ids are scene build indices: 2 is the dawn intro, 3 and 4 are dawn-01 and dawn-02,
 * 5 ends dawn, drift runs from 6 to 10, and 14 is the last level.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenbeVo;
using Trollpants.CloudOnce;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest {
  /// <summary>
  /// The same instance as ProgressManager.lCollection, so the tests can index its chapters and get
  /// the objects the manager works on.
  /// </summary>
  LevelCollectionContainer lc;

  public ProgressTests() {
    // Each test starts with no agent; the last test depends on reaching an achievement before any
    // agent exists.
    Achievement.Agent = null;
    Restart();
  }

  // What a new start of the game does: the collection and the progress are loaded again.
  void Restart() {
    // Both statics are replaced together because ProgressCollection is built from the collection
    // it is given, and Info and the lookups read lc.
    lc = ProgressManager.lCollection = LevelCollectionContainer.LoadByPrefab();
    ProgressManager.pCollection = new ProgressCollection(lc);
  }

  /// <summary>
  /// The array holds the unlocked flag (1 or 0), the fraction of the chapter's levels completed,
  /// and a third value that reaches 1 once the gameplay levels are done. Fresh dawn has 1 of its 4
  /// levels done, so the second value is 1/4. The method returns null for a chapter with no
  /// progress entry.
  /// </summary>
  float[] Info(int chapter) { return ProgressManager.GetProgressInfo(lc.chapters[chapter]); }

  [Fact]
  public void CompletingLevelsRecordsProgressUnlocksNextChapterAndAllLevelsAchievement() {
    // A fresh save starts with the first level (the intro) done.
    Assert.Equal(new[] { 1f, 1f / 4, 1f / 2.25f }, Info(0));
    // dawn-01 and dawn-02 bring dawn to 3 of 4 levels and fill its third value.
    ProgressManager.AddLevel(3); ProgressManager.AddLevel(4);
    Assert.Equal(new[] { 1f, 3f / 4, 1f }, Info(0));
    // No drift level has been recorded yet, so drift has no entry at all, not zeros.
    Assert.Null(Info(1));
    // Recording a level of a locked chapter creates its entry: still locked, 1 of 5 levels done, 1
    // of 3 in the third value.
    ProgressManager.AddLevel(7);
    Assert.Equal(new[] { 0f, 1f / 5, 1f / 3 }, Info(1));
    // Finishing dawn's closing story level unlocks drift.
    ProgressManager.AddLevel(5);
    Assert.Equal(1f, Info(1)[0]);
    // Chapters are joined by '&'. Each one is its guid, then ';', then its completed level guids
    // joined by commas.
    Assert.Equal("dawn;dawn-story-intro,dawn-01,dawn-02,dawn-story-end&drift;drift-01", CloudVariables.InBetween_InBetweenProgress);
    // Completes drift and the chapter after it, up to but not including the last level.
    for (int id = 6; id <= 13; id++) ProgressManager.AddLevel(id);
    Assert.Equal(new[] { 1f, 1f, 1f }, Info(1));
    Assert.False(InBetween.Achievements.A00_AllLevels.unlocked);
    // Only the last level was missing, so recording it unlocks the all-levels achievement.
    ProgressManager.AddLevel(14);
    Assert.True(InBetween.Achievements.A00_AllLevels.unlocked);
  }

  [Fact]
  public void LastPlayedIsKeptForUnlockedChaptersAndContinueFindsTheLevel() {
    // With nothing stored there is no last-played data, and continuing returns -1.
    Assert.Null(ProgressManager.GetLastPlayedData());
    Assert.Equal(-1, ProgressManager.ContinueFromLastPlayed());
    ProgressManager.AddLevel(8);                 // Drift starts, still locked
    ProgressManager.SetLastPlayedLevel(8);
    // Drift is still locked, so setting 8 as last played stored nothing.
    Assert.Null(ProgressManager.GetLastPlayedGUID());
    ProgressManager.SetLastPlayedLevel(4);
    Assert.Equal(4, ProgressManager.ContinueFromLastPlayed());   // same unfinished level
    ProgressManager.SetLastPlayedLevel(5);
    Assert.Equal(5, ProgressManager.ContinueFromLastPlayed());   // story level
    ProgressManager.AddLevel(4); ProgressManager.AddLevel(5); ProgressManager.AddLevel(8);
    ProgressManager.SetLastPlayedLevel(8);
    // 8 is now complete, so continuing moves on to drift's next unfinished level.
    Assert.Equal(9, ProgressManager.ContinueFromLastPlayed());   // next unfinished

    LastPlayedData d = ProgressManager.GetLastPlayedData();
    Assert.Equal("Drift", d.chapter.displayName);
    Assert.Equal(new[] { 1f, 0.2f, 1f / 3 }, d.progressInfo);
    // These three are positions within the chapter's level list (8 sits at index 2), while the
    // Get...Level calls below return the levels with their scene ids.
    Assert.Equal(new[] { 2, 3, 4 }, new[] { d.lastPlayedId, d.nextLevelId, d.storyLevelId });
    Assert.Equal(new[] { 8, 9, 10 }, new[] { d.GetLastPlayedLevel().id, d.GetNextLevel().id, d.GetStoryLevel().id });
    Assert.False(d.AllGameplayLevelsPlayed || d.isAllowedToPlayLastStoryLevel || d.isLastStoryLevelPlayed);
    ProgressManager.AddLevel(7); ProgressManager.AddLevel(9);
    d = ProgressManager.GetLastPlayedData();
    // With 7, 8 and 9 done, every gameplay level of drift is played, which allows its closing
    // story level 10.
    Assert.True(d.AllGameplayLevelsPlayed && d.isAllowedToPlayLastStoryLevel);
    Assert.False(d.isLastStoryLevelPlayed);
    ProgressManager.AddLevel(10);
    Assert.True(ProgressManager.GetLastPlayedData().isLastStoryLevelPlayed);
  }

  [Fact]
  public void NextLevelBySceneIdGuidAndChapter() {
    // Lookups by scene id and by guid give the same kind of result, the following level of the
    // collection.
    Assert.Equal(4, ProgressManager.GetNextLevel(3, true).id);
    Assert.Equal(5, ProgressManager.GetNextLevel("dawn-02", false).id);
    Assert.Equal(6, ProgressManager.GetNextLevel(5, true).id);    // chapter end: next chapter
    Assert.Equal(2, ProgressManager.GetNextLevel(14, true).id);   // last level: the first one
    // Dawn_02 done: the next unfinished is none, so the next gameplay level after it wraps.
    ProgressManager.AddLevel(4);
    // After dawn-02 is completed, asking from it returns dawn-01, its chapter's other gameplay
    // level.
    Assert.Equal(3, ProgressManager.GetNextLevel(4, true).id);
    var dawn = new KeyValuePair<LevelCollectionChapter, int>(lc.CloneChapter(0), 3);
    // The pair form returns an index within the cloned chapter: from dawn's index 3, the story
    // end, it returns 0.
    Assert.Equal(0, ProgressManager.GetNextLevel(dawn, false));
    // Drift has no progress entry here, and the pair form returns -1.
    Assert.Equal(-1, ProgressManager.GetNextLevel(new KeyValuePair<LevelCollectionChapter, int>(lc.CloneChapter(1), 0)));
  }

  [Fact]
  public void ProgressSurvivesRestartDeleteClearsItAndSetAllPlayedCompletesAll() {
    ProgressManager.AddLevel(3); ProgressManager.AddLevel(4);
    ProgressManager.SetLastPlayedLevel(4);
    // The reset imitates quitting the game. The restart below must find the stored progress and
    // last-played guid again.
    Engine.Reset();
    Restart();
    Assert.Equal(new[] { 1f, 3f / 4, 1f }, Info(0));
    Assert.Equal("dawn-02", ProgressManager.GetLastPlayedGUID());

    // Delete empties both the raw progress string and the last-played guid.
    ProgressManager.Delete();
    Assert.Equal("", ProgressManager.GetRawProgress());
    Assert.Null(ProgressManager.GetLastPlayedGUID());
    Restart();
    // Loading from empty storage records the intro again, as a new save would.
    Assert.Equal("dawn;dawn-story-intro", ProgressManager.GetRawProgress());

    // Marks every level of every chapter as played, so all three chapters read fully complete.
    ProgressManager.SetAllPlayed();
    for (int i = 0; i < 3; i++) Assert.Equal(new[] { 1f, 1f, 1f }, Info(i));
    Assert.True(ProgressManager.pCollection.AllLevelsCompleted());
  }

  [Fact]
  public void LoadDropsStoredGuidsMissingFromTheCollection() {
    // "gone" is not a level guid in dawn and "lost" is not a chapter guid, so loading keeps only
    // dawn-01 and one chapter.
    CloudVariables.InBetween_InBetweenProgress = "dawn;dawn-01,gone&lost;x";
    Restart();
    Assert.Equal("dawn-01", ProgressManager.pCollection.GetCompletedLevelGUIDs(lc.chapters[0]).Single());
    Assert.Single(ProgressManager.pCollection.chapters);

    CloudVariables.InBetween_InBetweenProgress = "dusk;dusk-01&dawn;dawn-01";   // the middle chapter not among them
    Restart();
    // Loaded chapters follow the collection's order, not the order in the stored string.
    Assert.Equal(new[] { "dawn", "dusk" }, ProgressManager.pCollection.chapters.Select(c => c.guid));
  }

  [Fact]
  public void LevelCollectionLookupsAndCopies() {
    // The file lists scene names by build index, so a level's id indexes straight into it.
    string[] scenes = File.ReadAllLines(Path.Combine(Resources.root, "ScenesInBuild.txt"));
    List<LevelCollectionLevel> all = lc.GetAllLevels();
    // The first two scenes are not chapter levels; the levels begin at build index 2.
    Assert.Equal(scenes.Skip(2), lc.GetChapterLevelNames());
    Assert.All(all, l => Assert.Equal(scenes[l.id], l.name));
    Assert.Equal("drift-02", lc.GetSceneGUIDByName("L_drift_02"));
    Assert.Equal("drift-02", lc.GetSceneGUIDById(8));
    Assert.Equal("L_drift_02", lc.GetLevelByGUID("drift-02").name);
    // The pair is the chapter index followed by the index within that chapter.
    Assert.Equal(new[] { 1, 2 }, lc.GetChapterIndicesByLevelGUID("drift-02"));
    Assert.Null(lc.GetSceneGUIDById(1));

    // The lookup returns a cloned chapter. The edits below change only the copy, and the two
    // asserts after them show the stored chapter is untouched.
    var copy = lc.GetLevelAndChapterByLevelGUID("drift-02");
    Assert.Equal(2, copy.Value);
    copy.Key.levels[2].name = "changed";
    copy.Key.levels.Clear();
    lc.CloneChapter(1).levels[0].id = 99;
    Assert.Equal("L_drift_02", lc.chapters[1].levels[2].name);
    Assert.Equal(6, lc.chapters[1].levels[0].id);
    // The default lookup shows the levels list cleared above, while passing false returns the
    // stored chapter object itself.
    Assert.Empty(lc.GetChapterByGUID("drift").levels);
    Assert.Same(lc.chapters[1], lc.GetChapterByGUID("drift", false));
    Assert.Null(lc.GetLevelAndChapterByLevelGUID("none").Key);

    var prefab = (GameObject)Resources.Load(LevelCollectionContainer.LEVELPREFABPATH);
    // An empty chapter placed in the prefab does not appear when the collection is loaded from it
    // again.
    prefab.GetComponent<LevelCollectionContainer>().chapters.Insert(1, new LevelCollectionChapter("Empty"));
    Assert.Equal(new[] { "Dawn", "Drift", "Dusk" }, LevelCollectionContainer.LoadByPrefab().chapters.Select(c => c.displayName));
  }

  [Fact]
  public void LastPlayedContainerCachesCompletedLevelsOfTheLastPlayedChapter() {
    ProgressManager.AddLevel(3);
    ProgressManager.SetLastPlayedLevel(3);
    LastPlayedContainer c = null;
    Engine.Build(() => c = new GameObject("menu").AddComponent<LastPlayedContainer>());
    // On enabling, the container takes the completed guids of the last played chapter and keeps
    // them.
    Assert.Equal(new[] { "dawn-story-intro", "dawn-01" }, LastPlayedContainer.completedLevelGUIDs);
    Assert.Equal("dawn", LastPlayedContainer.lastPlayedData.chapter.guid);
    ProgressManager.AddLevel(4);
    // Progress added while the container stays enabled leaves its cached array unchanged.
    Assert.Equal(2, LastPlayedContainer.completedLevelGUIDs.Length);
    c.gameObject.SetActive(false);
    // Disabling and enabling the object refreshes the cache, which picks up dawn-02.
    c.gameObject.SetActive(true);
    Assert.Equal(new[] { "dawn-story-intro", "dawn-01", "dawn-02" }, LastPlayedContainer.completedLevelGUIDs);
  }

  [Fact]
  public void AchievementsChangeStoredStateOnceAndReachTheAgent() {
    Achievement.Agent = new CloudOnceAgent();
    Achievement credits = InBetween.Achievements.A11_Credits, deaths = InBetween.Achievements.A13_DeathCount;
    Achievement minds = InBetween.Achievements.A09_AllMindImages;
    // A second unlock changes nothing, and the state reaches the CloudOnce agent's achievement.
    credits.Unlock(); credits.Unlock();
    Assert.True(credits.unlocked && new UnifiedAchievement(credits.id, credits.id).IsUnlocked);

    // Progress calls add up: 1 + 2 gives 3.
    deaths.Progress(1); deaths.Progress(2);
    Assert.Equal(3, deaths.progress);
    Assert.Equal(3.0, new UnifiedAchievement(deaths.id, deaths.id).Progress, 3);
    // Progress is capped at 100, and reaching the cap unlocks the achievement at the agent.
    deaths.Progress(500); deaths.Progress(1);
    Assert.Equal(100, deaths.progress);
    Assert.True(new UnifiedAchievement(deaths.id, deaths.id).IsUnlocked);

    // Checking an item twice counts it once. The items stay in the order they were first checked,
    // and the progress is the number of distinct items.
    minds.CheckItem(4); minds.CheckItem(4); minds.CheckItem(0);
    Assert.Equal(new[] { 4, 0 }, minds.checkedItems);
    Assert.Equal(2, minds.progress);
    // Checking items 0 through 6 covers all seven, and that unlocks the achievement.
    for (int i = 0; i < 7; i++) minds.CheckItem(i);
    Assert.True(minds.unlocked);
  }

  [Fact]
  public void CloudLoadSyncsAchievementsReachedWithoutAnAgent() {
    InBetween.Achievements.A08_OneMindImage.Unlock();   // a level loaded directly: no agent yet
    var ua = new UnifiedAchievement("A08_OneMindImage", "A08_OneMindImage");
    Assert.False(ua.IsUnlocked);
    // Setup followed by a sync that had no cloud data pushes the unlock, made earlier without an
    // agent, to the agent.
    Achievements.Setup();
    new CloudOnceAgent().Sync(false);                   // the cloud load completed without cloud data
    Assert.True(ua.IsUnlocked);
  }
}
