/*
 * Turns mouse clicks or screen touches into per-finger swipes and hands each finished swipe to a
 * zombie or an entrance as a list of grid-snapped floor points. Each frame, Update rebuilds
 * current_touches, turning each input into a MyTouch through copyMyTouch or mouseToMyTouch. Those
 * two methods cast a ray onto the floor and snap the hit point with SnapVectorToGrid. A touch that
 * begins on a PathInput collider grabs that collider's parent. Later touches from the same finger
 * are added to active_swipes only when they reach a new grid cell. The swipe is passed to
 * createZombieMove when the finger lifts, leaves the floor or goes past the zombie's path length
 * limit; completed_swipes then makes the rest of that gesture be ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieCoordinator : MonoBehaviour
{
	MyTouch[] current_touches;

	bool verified_mouse;

	/// <summary>
	/// Both arrays are indexed by fingerId, so only ids 0 to 10 fit; the mouse always uses id 0.
	/// </summary>
	private List<MyTouch>[] active_swipes = new List<MyTouch>[11];
	private GameObject[] grabbed_zombies = new GameObject[11];

	/// <summary>
	/// Every path handed to createZombieMove is also appended here, and the list is never cleared
	/// in this class.
	/// </summary>
	List<MyTouch[]> executed_swipes = new List<MyTouch[]> ();

	/// <summary>
	/// Finger ids whose swipe has already been executed early; their Moved touches are skipped, and
	/// the id is removed again when that finger ends.
	/// </summary>
	private List<int> completed_swipes = new List<int> ();

	void Start()
	{
	}

	/// <summary>
	/// Copies Unity's Touch fields, stamps the frame time and records where the touch ray meets
	/// layer 8, snapped to the grid; floor_found tells whether the ray hit anything.
	/// </summary>
	MyTouch copyMyTouch(Touch pass)
	{
		MyTouch MT = new MyTouch ();
		MT.fingerId = pass.fingerId;
		MT.position = pass.position;
		MT.deltaPosition = pass.deltaPosition;
		MT.deltaTime = pass.deltaTime;
		MT.tapCount = pass.tapCount;
		MT.phase = pass.phase;
		MT.time_stamp = Time.time;

		MT.touch_ray = Camera.main.ScreenPointToRay (MT.position);
		RaycastHit hitInfo;
		MT.floor_found = Physics.Raycast (MT.touch_ray, out hitInfo, Mathf.Infinity, 1 << 8);
		MT.floor_position = SnapVectorToGrid (hitInfo.point);

		return MT;
	}

	/// <summary>
	/// Builds a touch with finger id 0 from the left mouse button; the checks run in order, so
	/// Ended overrides Began, which overrides Moved, when several are true in one frame.
	/// </summary>
	MyTouch mouseToMyTouch()
	{
		MyTouch MT = new MyTouch ();
		MT.fingerId = 0;
		MT.position = Input.mousePosition;
		MT.deltaTime = Time.time;

		if (Input.GetMouseButton (0)) 
		{
			MT.phase = TouchPhase.Moved;
		} 

		if (Input.GetMouseButtonDown (0)) 
		{
			MT.phase = TouchPhase.Began;
		}

		if (Input.GetMouseButtonUp (0)) 
		{
			MT.phase = TouchPhase.Ended;
		}

		MT.time_stamp = Time.time;

		MT.touch_ray = Camera.main.ScreenPointToRay (MT.position);
		RaycastHit hitInfo;
		MT.floor_found = Physics.Raycast (MT.touch_ray, out hitInfo, Mathf.Infinity, 1 << 8);
		MT.floor_position = SnapVectorToGrid (hitInfo.point);
		return MT;
	}

	/// <summary>
	/// Rounds x and z to the nearest multiple of gridSpacing by stepping from zero, keeping y. With
	/// spacing 1: x = 2.3 steps to 3, then 3 - 2.3 = 0.7 &gt; 0.5 so it drops back to 2; x = 2.7
	/// stays at 3; x = -1.4 steps to -2, then 0.6 &gt; 0.5 so it returns to -1. An exact half
	/// rounds away from zero.
	/// </summary>
	Vector3 SnapVectorToGrid(Vector3 v)
	{
		float gridSpacing = TweakableData.getTweakableData().gridSpacing;

		// A spacing of zero would never move the stepping loops forward, so the point is returned
		// unsnapped.
		if (gridSpacing == 0f)
			return v;
		float newX = 0f;
		float newZ = 0f;

		if (v.x > 0) 
		{
			while (newX < v.x) 
			{
				newX += gridSpacing;
			}
			if (newX - v.x > gridSpacing/2f) 
			{
				newX -= gridSpacing;
			}
		} 
		else 
		{
			while (newX > v.x) 
			{
				newX -= gridSpacing;
			}
			if (v.x - newX > gridSpacing/2f) 
			{
				newX += gridSpacing;
			}
		}

		if (v.z > 0) 
		{
			while (newZ < v.z) 
			{
				newZ += gridSpacing;
			}
			if (newZ - v.z > gridSpacing/2f) 
			{
				newZ -= gridSpacing;
			}
		} 
		else 
		{
			while (newZ > v.z) 
			{
				newZ -= gridSpacing;
			}
			if (v.z - newZ > gridSpacing/2f) 
			{
				newZ += gridSpacing;
			}
		}

		return new Vector3 (newX, v.y, newZ);
	}
	
	void Update()
	{
		//If we're near a zombie, try to SELECT a zombie.

		if (!verified_mouse) 
		{
			// Mouse input is ignored until the first left click, so a touch device never takes the
			// mouse path until then.
			if (Input.GetMouseButtonDown(0)) 
			{
				verified_mouse = true;
			}
		}

		if (verified_mouse) 
		{
			if (Input.GetMouseButtonUp (0) || Input.GetMouseButton (0) || Input.GetMouseButtonDown (0)) 
			{
				current_touches = new MyTouch[1];
				current_touches [0] = mouseToMyTouch ();
			} 
			else 
			{
				current_touches = null;
			}
		}
		

		// Real touches, when present, replace the mouse touch built above for this frame.
		if (Input.touches.Length > 0) 
		{
			current_touches = new MyTouch[Input.touches.Length];
			for(int a = 0; a < Input.touches.Length; a++)
				current_touches [a] = copyMyTouch (Input.touches [a]);
		} 
		else if (!verified_mouse) 
		{
			current_touches = null;
		}


		if (current_touches != null && current_touches.Length > 0) 
		{
			for(int i = 0; i < current_touches.Length; i++)
			{
				//We're not grabbing a zombie so try to.
				if (current_touches[i].phase == TouchPhase.Began) 
				{
					//grab the nearest zombie

					RaycastHit hitInfo;
					// Only colliders on the PathInput layer can be grabbed; a zero hit point is
					// taken to mean nothing was hit.
					Physics.Raycast (current_touches[i].touch_ray, out hitInfo, Mathf.Infinity,
					                 1 << LayerMask.NameToLayer("PathInput"));

					if (hitInfo.point != Vector3.zero)
					{
						// The grab target is the parent of the collider that was hit, and the
						// swipe is restarted with this first touch.
						grabbed_zombies[current_touches[i].fingerId] = hitInfo.transform.parent.gameObject;
						if(active_swipes[current_touches[i].fingerId] == null)
						{
							active_swipes[current_touches[i].fingerId] = new List<MyTouch>();
						}
						active_swipes[current_touches[i].fingerId].Clear();
						active_swipes[current_touches[i].fingerId].Add(current_touches[i]);
					}
					else
					{
						grabbed_zombies[current_touches[i].fingerId] = null;
					}
				}



				//We ARE grabbing a zombie so try to move the zombie.
				if (grabbed_zombies[current_touches[i].fingerId] != null) 
				{
					if (current_touches[i].phase == TouchPhase.Moved) 
					{

						//if it's already done for this input, nvm
						if(completed_swipes.Contains(current_touches[i].fingerId))
						{
							continue;
						}
						if(active_swipes[current_touches[i].fingerId] == null)
						{
							active_swipes[current_touches[i].fingerId] = new List<MyTouch>();
						}


						//target is the same, nvm
						if(active_swipes[current_touches[i].fingerId][active_swipes[current_touches[i].fingerId].Count - 1].floor_position.x != current_touches[i].floor_position.x ||
						   active_swipes[current_touches[i].fingerId][active_swipes[current_touches[i].fingerId].Count - 1].floor_position.z != current_touches[i].floor_position.z)
						{
							// If the finger moves off the floor, the path recorded so far is
							// executed at once and the finger is marked completed.
							if(!current_touches[i].floor_found)
							{
								MyTouch[] path = active_swipes[current_touches[i].fingerId].ToArray();
								executed_swipes.Add(path);
								createZombieMove(grabbed_zombies[current_touches[i].fingerId], path);
								completed_swipes.Add(current_touches[i].fingerId);
								continue;
							}

							Zombie z = grabbed_zombies[current_touches[i].fingerId].GetComponent<Zombie>();
							if(z)
							{
								float lengthLimit = z.tweakables.zombiePathLength;
								MyTouch[] path = active_swipes[current_touches[i].fingerId].ToArray();

								float path_distance = 0;

								// Sums the segment lengths of the stored path. The current touch
								// is not counted, so the limit is checked before the new point is
								// added.
								for(int a = 1; a < path.Length; a++)
								{
									path_distance += Vector3.Distance(path[a - 1].floor_position, path[a].floor_position);
								}

								// A limit of zero or less disables the check; when the path is
								// over the limit, the swipe ends early just like a drag off the
								// floor.
								if(lengthLimit > 0 && path_distance > lengthLimit)
								{
									executed_swipes.Add(path);
									createZombieMove(grabbed_zombies[current_touches[i].fingerId], path);
									completed_swipes.Add(current_touches[i].fingerId);
									continue;
								}
							}


							//all good, make it and check for other nifty things
							active_swipes[current_touches[i].fingerId].Add(current_touches[i]);


							List<MyTouch> MTFeedback = active_swipes[current_touches[i].fingerId];
							float zombieFeedbackTimer = MTFeedback[MTFeedback.Count - 1].time_stamp - MTFeedback[0].time_stamp;
							float zombieFeedbackDistance = (MTFeedback[MTFeedback.Count - 1].floor_position - MTFeedback[0].floor_position).magnitude;
							// When the swipe has moved more than 0.5 units from its start or
							// lasted more than 0.5 seconds, it can no longer count as a tap, so a
							// grabbed Zombie's current path is cleared.
							if(zombieFeedbackDistance > 0.5f || zombieFeedbackTimer > 0.5f)
							{
								if(grabbed_zombies[current_touches[i].fingerId].CompareTag("Zombie"))
								{
									grabbed_zombies[current_touches[i].fingerId].GetComponent<Zombie>().SetPath(null);
								}
							}
						}
						
					}

					// On release, a finger already completed just has its id freed. Otherwise the
					// end touch is added and the path is executed. grabbed_zombies is only
					// replaced at the next Began for that finger.
					if (current_touches [i].phase == TouchPhase.Ended || current_touches[i].phase == TouchPhase.Canceled)	
					{
						if (completed_swipes.Contains (current_touches [i].fingerId)) 
						{
							completed_swipes.Remove (current_touches [i].fingerId);
							continue;
						}

						if (active_swipes [current_touches [i].fingerId] == null) 
						{
							active_swipes [current_touches [i].fingerId] = new List<MyTouch> ();
						}
						
						active_swipes [current_touches [i].fingerId].Add (current_touches [i]);


						MyTouch[] path = active_swipes[current_touches[i].fingerId].ToArray();
						executed_swipes.Add(path);
						createZombieMove(grabbed_zombies[current_touches[i].fingerId], path);
					}
				}
			}
		}
	}

	/// <summary>
	/// Decides between a tap, a path and an entrance deploy from the first and last points only.
	/// For example, 0.3 units covered in 0.2 s is a tap, while 0.3 units covered in 0.6 s becomes a
	/// path.
	/// </summary>
	public void createZombieMove(GameObject _zombie, MyTouch[] _path)
	{
		Vector3[] just_vectors = new Vector3[_path.Length];
		for(int a = 0; a < _path.Length; a++)
		{
			just_vectors[a] = _path[a].floor_position;
		}

		float timeElapsed = _path [_path.Length - 1].time_stamp - _path [0].time_stamp;
		float distanceMoved = (just_vectors [just_vectors.Length - 1] - just_vectors [0]).magnitude;

		// Objects tagged Floor-Entrance always get the full point list, whatever the distance or
		// time.
		if (_zombie.CompareTag ("Floor-Entrance")) 
		{
			_zombie.GetComponent<EntranceArea>().Deploy (just_vectors);
		} 
		else 
		{
			if (distanceMoved < 0.5f && timeElapsed < 0.5f) 
			{
				_zombie.GetComponent<Zombie> ().Tapped ();
			} 
			else 
			{
				_zombie.GetComponent<Zombie> ().SetPath (just_vectors);
			}
		}
	}

	/// <summary>
	/// Climbs the parents until there is no parent or the parent is tagged ZombieContainer, and
	/// returns the last object reached.
	/// </summary>
	private GameObject getTopParent(GameObject _target)
	{
		GameObject go = _target;
		while(go.transform.parent != null && !go.transform.parent.CompareTag("ZombieContainer"))
		{
			go = go.transform.parent.gameObject;
		}
		return go;
	}
}

/// <summary>
/// A mutable copy of a touch, extended with the capture time, the screen ray and the snapped floor
/// point that the swipe logic compares.
/// </summary>
public class MyTouch
{
	//The Base Properties
	
	/// <summary>Unique index for touch</summary>
	public int fingerId;
	
	/// <summary>The position of the touch in pixel coordinates</summary>
	public Vector2 position;
	
	/// <summary>The position delta since last change</summary>
	public Vector2 deltaPosition;
	
	/// <summary>Amount of time that has passed since the last state change</summary>
	public float deltaTime;
	
	/// <summary>Number of times that a finger has tapped the screen</summary>
	public int tapCount;
	
	/// <summary>Describes the phase of the touch (began, moved, ended)</summary>
	public TouchPhase phase;

	public float angle_between_current_points;
	public float change_of_dual_angle;
	public float distance_between_points;
	public float change_in_distance;

	/// <summary>
	/// Time.time when the touch was captured; createZombieMove subtracts the first from the last to
	/// get the swipe duration.
	/// </summary>
	public float time_stamp;

	/// <summary>
	/// Snapped floor point; it is only meaningful when floor_found is true.
	/// </summary>
	public Vector3 floor_position;
	public bool floor_found;
	
	public Ray touch_ray;
}
