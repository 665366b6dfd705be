using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;

/// <summary>The stand-in's contacts between solid colliders.</summary>
public class ContactTests : EngineTest {
  class Log : MonoBehaviour {
    public readonly List<string> got = new List<string>();
    void OnCollisionEnter2D(Collision2D c) { got.Add("Enter " + c.gameObject.name); }
    void OnCollisionStay2D(Collision2D c) { got.Add("Stay " + c.gameObject.name); }
    void OnCollisionExit2D(Collision2D c) { got.Add("Exit " + c.gameObject.name); }
  }

  [Fact]
  public void A_body_lands_and_rests_on_the_floor_stops_at_a_wall_and_hears_enter_stay_and_exit() {
    Log body = null, floor = null;
    Engine.Build(() => {
      floor = Box("Floor", 0, -0.5f, 20, 1).AddComponent<Log>();
      Box("Wall", 3, 1, 1, 2);
      body = Box("Body", 0, 1, 1, 1).AddComponent<Log>();
      body.gameObject.AddComponent<Rigidbody2D>();
    });
    Rigidbody2D rb = body.GetComponent<Rigidbody2D>();
    Engine.Run(50);
    Assert.Equal(0.5f, body.transform.position.y, 4);
    Assert.Equal(Vector2.zero, rb.velocity);
    Assert.Equal("Enter Floor", body.got[0]);
    Assert.All(body.got.Skip(1), m => Assert.Equal("Stay Floor", m));   // resting: no flicker

    rb.velocity = new Vector2(5, 0);
    Engine.Run(50);
    Assert.Equal(new Vector2(2, 0.5f), (Vector2)body.transform.position);
    Assert.Equal(Vector2.zero, rb.velocity);
    Assert.Contains("Enter Wall", body.got);

    body.transform.position = new Vector3(0, 5, 0);
    body.got.Clear();
    Engine.Step();
    Assert.Equal(new[] { "Exit Floor", "Exit Wall" }, body.got);
    Assert.Equal(new[] { "Enter Body", "Exit Body" }, new[] { floor.got[0], floor.got.Last() });
  }
}
