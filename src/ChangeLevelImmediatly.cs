/*
 * On start, records level -1 as added and as last played. It then loads the level whose GUID is in
 * the hidden field and passes Lighting2D.ReInitialize to the loader.
 */
using UnityEngine;

public class ChangeLevelImmediatly : MonoBehaviour 
{
    [HideInInspector]
    public string levelToLoadGUID = string.Empty;

    void Start()
    {
        ProgressManager.AddLevel(-1);
        ProgressManager.SetLastPlayedLevel(-1);
        SceneLoader.Loader.Load(ProgressManager.lCollection.GetLevelByGUID(levelToLoadGUID).id, Lighting2D.ReInitialize);
    }
}
