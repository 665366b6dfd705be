using UnityEngine;
using UnityEngine.EventSystems;

/// Makes sure exactly one EventSystem exists, kept across scene loads.
public static class EventSystemInstance
{
    private static EventSystem instance;

    public static void Create()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("EventSystem", typeof(EventSystem));
            Object.DontDestroyOnLoad(go);
            instance = go.GetComponent<EventSystem>();
        }

        // An EventSystem a scene brings along would be a second one.
        foreach (EventSystem eventSystem in Object.FindObjectsOfType<EventSystem>())
        {
            if (eventSystem != instance) Object.Destroy(eventSystem.gameObject);
        }
    }
}
