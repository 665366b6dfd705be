using UnityEngine;

/// <summary>
/// Static caches of the last played data and the completed level GUIDs of its chapter. Both load
/// from ProgressManager on first read and reload whenever an instance is enabled.
/// </summary>
public class LastPlayedContainer : MonoBehaviour {
	private static string[] _completedLevelGUIDs;
	public static string[] completedLevelGUIDs {
		get {
			if(_completedLevelGUIDs == null)
			{
				// Reads lastPlayedData through its getter, so either property can safely be read
				// first.
				_completedLevelGUIDs = ProgressManager.pCollection.GetCompletedLevelGUIDs (lastPlayedData.chapter);
			}
			return _completedLevelGUIDs;
		}
	}

	private static LastPlayedData _lastPlayedData = null;
	public static LastPlayedData lastPlayedData 
	{
		get {
			if(_lastPlayedData == null)
			{
				_lastPlayedData = ProgressManager.GetLastPlayedData();
			}
			return _lastPlayedData;
		}
	}

	void OnEnable()
	{
		_lastPlayedData = ProgressManager.GetLastPlayedData ();
		_completedLevelGUIDs = ProgressManager.pCollection.GetCompletedLevelGUIDs (_lastPlayedData.chapter);
	}

}
