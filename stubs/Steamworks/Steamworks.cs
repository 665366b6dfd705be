// Stand-in for Steamworks.NET (the Steam client API) and the game's copy of its SteamManager: Steam is not running here.
using UnityEngine;

namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate m_Func;

        // Without a Steam client no callback is ever dispatched.
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T> { m_Func = func }; }
    }
}

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;

    // SteamAPI.Init() fails when the Steam client is not running, so the manager never initialises.
    public static bool Initialized { get { return s_instance != null && s_instance.m_bInitialized; } }

    bool m_bInitialized;

    public static void InstantiateManager()
    {
        if (s_instance != null) return;
        GameObject go = new GameObject("SteamManager");
        s_instance = go.AddComponent<SteamManager>();
        DontDestroyOnLoad(go);
    }
}
