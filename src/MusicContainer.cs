/*
 * Provides one persistent instance, created on first use from the MusicContainer resource prefab.
 * It maps chapter names to clip lists and hands out clips in rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicContainer : MonoBehaviour
{
    [System.Serializable]
    public class Container
    {
        public string name = "chaptername";
        public List<AudioClip> music = new List<AudioClip>();
    }

    static MusicContainer _instance;
    public static MusicContainer Instance()
    {
        if (_instance == null)
        {
            GameObject obj = Instantiate(Resources.Load("MusicContainer") as GameObject);
            DontDestroyOnLoad(obj);
            _instance = obj.GetComponent<MusicContainer>();
            // Setup fills the lookup dictionary, so it must run before any query, which Instance
            // guarantees.
            _instance.Setup();
        }

        return _instance;
    }

    public List<Container> containers = new List<Container>();

    void Setup()
    {
        foreach (Container c in containers)
        {
            // Dictionary.Add throws on a duplicate name, so each container needs a distinct name.
            musicClips.Add(c.name, c.music);
        }
    }

    /// <summary>
    /// One counter is shared by all chapters. After two clips from a three-clip chapter it is 2, so
    /// a two-clip chapter then wraps to its first clip.
    /// </summary>
    int lastMusicID;
    Dictionary<string, List<AudioClip>> musicClips = new Dictionary<string, List<AudioClip>>();
    public AudioClip GetMusicForChapter(string inChapterName)
    {
        List<AudioClip> l;
        musicClips.TryGetValue(inChapterName, out l);
        
        if (l != null)
        {
            if (l.Count == 0)
            {
                Debug.LogError(inChapterName + " has no audioclips defined in MusicContainer!"); 
                return null;
            }

            // Wraps before indexing, so lists of different lengths never go out of range.
            if (lastMusicID >= l.Count) lastMusicID = 0;
            AudioClip c = l[lastMusicID];

            lastMusicID++;
            
            return c;
        }
        else
        {
            Debug.LogError(inChapterName + " not found in MusicContainer!");
            return null;
        }
    }

    public bool IsChapterMusic(string inChapterName, AudioClip inClip)
    {
        // Unlike GetMusicForChapter, an unknown name throws KeyNotFoundException here instead of
        // logging.
        List<AudioClip> l = musicClips[inChapterName];

        foreach (AudioClip c in l)
        {
            if (c == inClip) return true;
        }

        return false;
    }
}
