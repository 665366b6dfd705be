/*
 * Per-scene story controller that sets a static instance, records the level in ProgressManager
 * unless it is a loading room, and on completion runs a chain of light and camera fades that ends
 * by loading the next level.
 */
using UnityEngine;

public class StoryManager : MonoBehaviour
{
	public static StoryManager instance;
	public bool isLoadingRoom;
	bool wasCompleted;
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			MenuActivator.OpenMenu();
		}
	}
	void OnApplicationFocus(bool hasFocus)
	{
		if(!hasFocus)
		{
			Startup.SetMouseCursor();
		}
	}
	
	
	void OnLevelWasLoaded(int level)
	{
		Startup.SetMouseCursor();
	}
	
	void Awake()
	{
		EventSystemInstance.Create();
		instance = this;
	}
	
	void Start()
	{
		MenuActivator.Initialize(true);
		
		if(!isLoadingRoom)
		{
			ProgressManager.AddLevel(-1);
			ProgressManager.SetLastPlayedLevel(-1);
		}
	}
	
	void NextLevel()
	{
		if(isLoadingRoom)
		{return;}
		
		int level = ProgressManager.GetNextLevel(Application.loadedLevel).id;
		
		//quit if end of level has been reached (id returns -1 if its the level end scene)
		if(level != -1)
		{
			SceneLoader.Loader.Load(level);
		}
	}
	
	public void OnLevelCompleted()
	{
		// A second completion call returns here, so the fade chain and sounds start only once.
		if(wasCompleted)
		{return;}
		
		wasCompleted = true;
		
		//load next level
		bool nextLevelCalled = false;
		
		LightFade.FadeIn(0, 0.2f, 0, delegate()
		{
			LightFade.FadeOut(0, 1, 0, delegate()
			{
				CameraFade.FadeOut(0, 1, 0, Color.black, delegate()
				{
					// Guards against the innermost fade callback being invoked more than once.
					if(!nextLevelCalled)
					{
						nextLevelCalled = true;
						NextLevel();
					}
				});
			});
		});
		
		AudioManager.Instance().FadeOutVoice();
		AudioManager.Instance().Play2D("level-complete");
	}
}
