/*
 * Builds the level-selection slider: one vertical element, header and chapter indicator per
 * chapter, and one preview and indicator per level. It then fills these from saved progress and
 * maps directional and action input to slider navigation. Construct must run first: it creates the
 * input manager that UpdateInput uses, and it sets the chapter and level indices that UpdateValues
 * reads. Indicators are built with full progress and success set, and UpdateValues overwrites
 * these with the saved state.
 */
using ContentSlider;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelCollectionConstructor : SliderConstructor
{
	[SerializeField]
	private RectTransform
	verticalPrefab;
	[SerializeField]
	private ChapterIndicator
	verticalIndicatorPrefab;
    [SerializeField]
    private RectTransform
    verticalIndicatorContainer;
	[SerializeField]
	private RectTransform
	verticalBackgroundPrefab;
	[SerializeField]
	private Stage
	verticalMaskStagePrefab;
	[SerializeField]
	private RectTransform
	horizontalPrefab;
	[SerializeField]
	private LevelIndicator
	levelIndicatorPrefab;
	[SerializeField]
	private LevelIndicator
	storyIndicatorPrefab;
	[SerializeField]
	private EndIndicator
	endIndicatorPrefab;
	[SerializeField]
	private Header
	headerPrefab;
	[SerializeField]
	private RectTransform
	inactivePrefab;

	private InputIntervalManager intervalManager;

    public bool IsStoryLevel(LevelCollectionLevel level)
    {
        // Story levels are recognised only by "_story_" in the name. A story level in last place
        // in a chapter gets an end indicator.
        return level.name.Contains("_story_");
    }

    public bool HasMindImage(LevelCollectionLevel level)
    {
        // Mind images are flagged only by the "_m" suffix of the level name.
        return level.name.EndsWith("_m");
    }

    public override void Construct (Slider s)
	{
		// Input

		intervalManager = new InputIntervalManager ();
		intervalManager.OnActionPressed = (() => {
			s.elementManager.LoadCurrentLevel ();
		});
		intervalManager.OnLeftRightPressed = ((float v) => {
			// Zero input is ignored. A positive horizontal value moves to the next level and a
			// negative one to the previous level.
			if (v == 0f)
				return;
			if (v > 0f) {
				s.elementManager.NextHorizontal ();
			}
			else {
				s.elementManager.PrevHorizontal ();
			}
		});
		intervalManager.OnUpDownPressed = ((float v) => {
			if (v == 0f)
				return;
			// A positive vertical value goes to the previous chapter and a negative one to the
			// next.
			if (v > 0f) {
				s.elementManager.PrevVertical ();
			}
			else {
				s.elementManager.NextVertical ();
			}
		});

		List<LevelCollectionChapter> chapters = UILevelManager.instance.lCollection.chapters;
        // All chapter indicators share one container created next to the slider's view.
        RectTransform indicatorContainer = CreateInstance(verticalIndicatorContainer.transform, s.viewRect.parent);

		// Setup Chapters
		for (int i = 0; i < chapters.Count; i++) 
        {
			LevelCollectionChapter chapter = chapters [i];

            // Vertical Elements
            HorizontalElement vElement = CreateGameObject<HorizontalElement>(s.elementManager.rectTransform, s.viewRect);
			CreateInstance(inactivePrefab.transform, vElement.transform);

            // Header
            Header header = (CreateInstance(headerPrefab.transform, s.viewRect)).GetComponent<Header>();
            // The header's active text is the lower-cased chapter name, which Header later uses as
            // a key fragment or shows directly.
            header.activeTextValue = chapter.displayName.ToLower();

			// Element
			s.elementManager.AddVerticalElement (i, verticalPrefab, true, vElement, header, verticalBackgroundPrefab, verticalMaskStagePrefab);

			// Indicator-Setup
            ChapterIndicator verticalIndicator = (CreateInstance (verticalIndicatorPrefab.transform, s.viewRect)).GetComponent<ChapterIndicator>();
			verticalIndicator.progress = 1f;
            verticalIndicator.SetDisabled(false);

			// Indicator
			s.elementManager.AddVerticalIndicator (i, verticalIndicator, indicatorContainer);

			// Levels
			for (int j = 0; j < chapter.levels.Count; j++) 
            {
				LevelCollectionLevel level = chapter.levels [j];

				// Setup 
				HorizontalElement hElement = CreateGameObject<HorizontalElement> (s.elementManager.rectTransform, null);
				// Level previews start fully transparent.
				hElement.Alpha = 0f;
				RectTransform preview = CreateInstance (horizontalPrefab.transform, hElement.transform);

				Sprite sprite = UILevelManager.instance.pCollection.GetSpriteByGUID(level.guid);
				Transform image = preview.GetChild (0);
				image.GetComponent<UnityEngine.UI.Image>().sprite = sprite;

				// Element
				s.elementManager.Add (i, hElement);

				// Indicator
				LevelIndicator horizontalIndicator = null;

                // Story Level
                if (IsStoryLevel(level))
                {
                    // Only a story level in last place gets an EndIndicator; in a chapter of 8
                    // levels that is index 7. Story levels elsewhere use the story prefab.
                    if (j == chapter.levels.Count - 1)
                    {
                        EndIndicator eIndicator = (CreateInstance(endIndicatorPrefab.transform, s.viewRect)).GetComponent<EndIndicator>();
                        eIndicator.progress = 1f;
                        horizontalIndicator = eIndicator;
                    }
                    else
                    {
                        horizontalIndicator = (CreateInstance(storyIndicatorPrefab.transform, s.viewRect)).GetComponent<LevelIndicator>();
                    }

                }
                // Normal Level
                else
                {
                    horizontalIndicator = (CreateInstance(levelIndicatorPrefab.transform, s.viewRect)).GetComponent<LevelIndicator>();

                    if (HasMindImage(level) == true)
                    {
                        horizontalIndicator.hasMindimage = true;
                    }
                }

                // success and id are set for every indicator type; UpdateValues resets success.
                horizontalIndicator.success = true;
                horizontalIndicator.id = level.id;

                s.elementManager.AddHorizontalIndicator (i, horizontalIndicator);
			}
		}
	}

	public override void UpdateValues (Slider s)
	{
		int[] lastChapterAndLevelIndices = ProgressManager.GetLastPlayedChapterIndices ();

		// Without saved indices, the slider opens at chapter 0, level 0.
		if (lastChapterAndLevelIndices == null) {
			lastChapterAndLevelIndices = new int[2];
		}
		
		// Current and target indices are set to the same values, so both point at the last played
		// level.
		s.elementManager.verticalIndex = s.elementManager.targetVerticalIndex = lastChapterAndLevelIndices[0];
		s.elementManager.horizontalIndex = s.elementManager.targetHorizontalIndex = lastChapterAndLevelIndices[1];

        LevelCollectionContainer lcc = ProgressManager.lCollection;
        ProgressCollection pCollection = ProgressManager.pCollection;

        List<LevelCollectionChapter> chapters = lcc.chapters;
		List<LevelCollectionChapter> completedChapters = pCollection.chapters;

		for (int i = 0; i < chapters.Count; i++) 
        {
			LevelCollectionChapter chapter = chapters [i];

            ChapterIndicator verticalIndicator = s.elementManager.verticalIndicators[i] as ChapterIndicator;

            VerticalElement vElement = s.elementManager.verticalElements [i];

			for (int j = 0; j < chapter.levels.Count; j++) 
            {
				LevelIndicator hIndicator = vElement.indicators [j] as LevelIndicator;
			
				// A chapter counts as unlocked only if progress has an entry at that index and its
				// enabled flag is 1. Progress lists are read by the same chapter index as the
				// level collection.
				if (i < completedChapters.Count && pCollection.enabled[i] == 1) {        				
					// Only the end indicator carries story progress; in a locked chapter it is set
					// to 0.
					if(IsStoryLevel(chapter.levels[j]) == true && j == chapter.levels.Count - 1) {
						EndIndicator endIndicator = hIndicator as EndIndicator;
						endIndicator.progress = pCollection.storyProgress[i];
					}					
				}
				else {
					if (this.IsStoryLevel(chapter.levels [j]) == true && j == chapter.levels.Count - 1) {
						EndIndicator endIndicator = hIndicator as EndIndicator;
						endIndicator.progress = 0f;
					}
				}
				
				// Every level is first marked unfinished, and the loops below mark only the
				// finished ones again.
				hIndicator.success = false;
			}

			if (i < completedChapters.Count && pCollection.enabled [i] == 1) {
				LevelCollectionChapter cChapter = completedChapters [i];
								
				vElement.SetInactive (false);
				verticalIndicator.progress = pCollection.progress [i];
				verticalIndicator.SetDisabled (false);

				for (int j = 0; j < cChapter.levels.Count; j++) {
					LevelCollectionLevel cLevel = cChapter.levels [j];

					// Levels are matched by guid rather than by position, so completed levels are
					// found even when the saved chapter lists them in another order. The first
					// match wins.
					for (int k = 0; k < chapter.levels.Count; k++) {
                        LevelCollectionLevel level = chapter.levels[k];

                        if (level.guid == cLevel.guid)
                        {
							LevelIndicator hIndicator = vElement.indicators [k] as LevelIndicator;
							hIndicator.success = true;
							break;
						}
					}
				}

                // END
                {
                    // Only the chapter's last level is checked; if it is not a story level, the
                    // glow is left as it is.
                    int id = chapter.levels.Count - 1;
                    LevelCollectionLevel level = chapter.levels[id];
                       
                    if(IsStoryLevel(level))
                    {
                        EndIndicator endIndicator = vElement.indicators[id] as EndIndicator;

                        // Player has completly finished the chapter. Show star at end indicator.
                        if (pCollection.storyProgress[i] == 1f && !endIndicator.success)
                        {
                            endIndicator.SetGlow(true);
                        }
                        else
                        {
                            endIndicator.SetGlow(false);
                        }
                    }
                }
			}
			else {
				// Locked chapters show their inactive state, an empty chapter bar and the disabled
				// overlay.
				vElement.SetInactive (true);
				verticalIndicator.progress = 0f;
                verticalIndicator.SetDisabled(true);
			}
		}

		// Position is updated once, after all states and indices are set.
		s.elementManager.UpdatePosition ();
	}

	public override void UpdateInput (Slider s)
	{
		// Input is polled through the interval manager on each call; the callbacks set in
		// Construct do the navigation.
		intervalManager.Update ();
	}
}
