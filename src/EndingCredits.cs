/*
 * Shatters this object and all its active descendants permanently around shatterPosition. After
 * OnStageStart, it scrolls the whole hierarchy upward.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingCredits : MonoBehaviour
{
    public Transform shatterPosition;
    private Shatterizer shatterizer;
    private bool move;

    private void Start()
    {

        List<GameObject> objects = new List<GameObject>();
        // GetComponentsInChildren includes this object's own transform and skips inactive
        // children.
        for(int i = 0; i < GetComponentsInChildren<Transform>().Length; i++)
        {
            objects.Add(GetComponentsInChildren<Transform>()[i].gameObject);
        }

        shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Permanent);
        shatterizer.AddObjects(objects);
        shatterizer.strength = 1;
        shatterizer.radius = 5f;
        shatterizer.Run();
    }

    private void Update()
    {
        // The origin follows shatterPosition every frame, even before scrolling starts, so the
        // shatter stays aligned with it.
        shatterizer.origin = shatterPosition.position;
        shatterizer.UpdateShatterParameters();
        // Scrolling is frame-rate independent at 0.45 units per second.
        if (!move) return;
        // move the credits
        transform.position += Vector3.up * Time.deltaTime * 0.45f;
    }

    private void OnStageStart()
    {
        move = true;
    }
}
