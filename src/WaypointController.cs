/*
 * Walks the object toward a randomly chosen waypoint, flipping the puppet to face its direction of
 * travel and setting the animator's Move flag while walking. On arrival it applies the waypoint's
 * facing, then either schedules Move after five seconds or plays the waypoint's animator state and
 * waits for it to end before choosing again. Move marks each chosen waypoint as ignored so recent
 * picks are excluded from the next random choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointController : MonoBehaviour
{
	public float speed = 2f;
	public AnimationWaypoint[] waypoints;

	private List<AnimationWaypoint> availableWaypoints = new List<AnimationWaypoint>();
	private AnimationWaypoint waypoint;
	private AnimationWaypoint lastWaypoint;
	private AnimationWaypoint resetWaypoint;
	private bool move;
	private bool waiting;
	private Animator anim;
	private Puppet2D_GlobalControl puppet;

	private void Start ()
	{
		anim = GetComponent<Animator> ();
		puppet = GetComponent<Puppet2D_GlobalControl> ();
		Move ();
	}
	
	private void Update ()
	{
		if (move)
		{
			// set the facing of the character model based on where the waypoint is
			if (transform.position.x > waypoint.transform.position.x && !puppet.flip)
			{
				puppet.flip = true;
			}
			else if (transform.position.x < waypoint.transform.position.x && puppet.flip)
			{
				puppet.flip = false;
			}

			if (!anim.GetBool ("Move"))
			{
				anim.SetBool ("Move", true);
			}

			if (waypoint != null)
			{
				if (transform.position != waypoint.transform.position)
				{
					var step = speed * Time.deltaTime;
					transform.position = Vector3.MoveTowards (transform.position, waypoint.transform.position, step);
				}
				else
				{
					move = false;

					// handle the facing value, if the waypoint has a set facing direction
					if (waypoint.facing == AnimationWaypoint.Facing.left && !puppet.flip)
					{
						puppet.flip = true;
					}
					else if (waypoint.facing == AnimationWaypoint.Facing.right && puppet.flip)
					{
						puppet.flip = false;
					}

					// An empty playState leaves waiting false, so only the delayed Move call
					// resumes walking.
					if (waypoint.playState == string.Empty)
					{
						Invoke ("Move", 5f); // fallback to move to seek more waypoints
					}
					else
					{
						waiting = true;

						if (!anim.GetCurrentAnimatorStateInfo (0).IsName (waypoint.playState))
						{
							anim.Play (waypoint.playState);
						}
					}
				}
			}
		}
		else
		{
			// idle
			if (anim.GetBool ("Move"))
			{
				anim.SetBool ("Move", false);
			}

			// Once the animator leaves the waypoint's state, the wait ends and a new waypoint is
			// chosen.
			if (!anim.GetCurrentAnimatorStateInfo (0).IsName (waypoint.playState) && waiting)
			{
				Move ();
				waiting = false;
			}
		}
	}
	
	private void Move ()
	{
		// reset the last waypoint in the code
		if (waypoints.Length > 3)
		{
			// With more than three waypoints the freed waypoint lags two picks behind: after
			// visiting A, B and C, choosing the next frees A while B and C stay excluded.
			if (waypoint != null)
			{
				if (resetWaypoint != null)
				{
					resetWaypoint.ignore = false;
				}
				
				if (lastWaypoint != null)
				{
					resetWaypoint = lastWaypoint;
				}
				
				lastWaypoint = waypoint;
			}
		}
		else if (waypoint != null)
		{
			// With three or fewer waypoints only the current one stays excluded, and the previous
			// one is freed.
			if (lastWaypoint != null)
			{
				lastWaypoint.ignore = false;
			}
			lastWaypoint = waypoint;
		}

		availableWaypoints.Clear ();
		for (int i = 0; i < waypoints.Length; i++)
		{
			if (!waypoints[i].ignore)
			{
				availableWaypoints.Add (waypoints[i]);
			}
		}

		if (availableWaypoints.Count > 0)
		{
			int index = Random.Range (0, availableWaypoints.Count);
			waypoint = availableWaypoints[index];
			waypoint.ignore = true;
			move = true;
		}
	}
}
