/*
 * Story character that swaps its authored collider for a small circle on a gravity-free rigidbody,
 * moves only horizontally from input, and is snapped to the ground below by raycast every frame.
 * Awake sets up StoryPlayerGFX, whose raycasts reuse layerMask. FixedUpdate clears velocity each
 * physics step and rebuilds it from input, so no momentum carries over.
 */
using UnityEngine;

public class StoryPlayer : MonoBehaviour
{
	float groundDistance;
	RaycastHit2D hitInfo;
	float runAnimSpeed;
	[HideInInspector]
	public int layerMask;
	
	float runSpeedReference = 10;
	public float runSpeed = 7;
	
	public bool invertedControls;
	
	[HideInInspector]
	private bool _useInput = true;
	public bool useInput
	{
		get
		{
			return _useInput;
		}
		set
		{
			if(value)
			{
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			}
			_useInput = value;
		}
	}
	
	public bool flippedOnSpawn;
	
	StoryPlayerGFX playerGFX;
	
	void Awake()
	{
		//setup
		//------------------
		groundDistance = GetComponent<Collider2D>().bounds.size.y * 0.5f;
		// groundDistance, half the original collider height, is read on the line above before this
		// collider is destroyed; PlaceOnGround rests the pivot that far above the ground hit.
		Destroy(GetComponent<Collider2D>());
		
		//apply physics
		//-------------------
		CircleCollider2D circleCol = gameObject.AddComponent<CircleCollider2D>();
		circleCol.radius = 0.2f;
		
		Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
		rb.gravityScale = 0;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		
		// Mask of every layer except Player, so ground raycasts do not hit the character itself.
		layerMask = ~(1<<LayerMask.NameToLayer("Player"));
		PlaceOnGround();
		
		//idle animation
		//----------------
		playerGFX = GetComponent<StoryPlayerGFX>();
		playerGFX.Setup(this);
		
		// Ratio to the reference speed of 10, e.g. runSpeed 7 gives an animation speed of 0.7.
		runAnimSpeed = runSpeed / runSpeedReference;
		playerGFX.animator.SetFloat("runAnimSpeed" , runAnimSpeed);
		
		if(flippedOnSpawn)
		{
			playerGFX.puppet.flip = true;
		}
		
	}
	
	void OnEnable()
	{
		runAnimSpeed = runSpeed / runSpeedReference;
		playerGFX.animator.SetFloat("runAnimSpeed" , runAnimSpeed);
		
		//if another audio listener is in the scene, deactivate it
		AudioListener[] audioListeners = Object.FindObjectsOfType<AudioListener>();
		if(audioListeners != null)
		{
			foreach(AudioListener aL in audioListeners)
			{
				aL.enabled = false;
			}
		}
		
		//activate the players
		//------------------------------
		GetComponent<AudioListener>().enabled = true;
	}
	
	void FixedUpdate()
	{
		if(playerGFX.animator == null)
		{return;}
		
		// RunSpeed is the fraction of full speed reached in the last step, read before velocity is
		// reset.
		playerGFX.animator.SetFloat("RunSpeed" , Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x / runSpeed));
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		
		//player can always move left and right
		if(useInput)
		{
			if(invertedControls)
			{
				GetComponent<Rigidbody2D>().velocity += -Vector2.right * InputManager.GetAxis("LeftRight") * runSpeed;
			}
			else
			{
				GetComponent<Rigidbody2D>().velocity += Vector2.right * InputManager.GetAxis("LeftRight") * runSpeed;
			}
		}
		
		//get rid of weird movement
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) < 0.5f)
		{
			// Horizontal speeds under 0.5 are zeroed, so tiny input values neither move nor turn
			// the character.
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		
		//face the direction of movement
		if(GetComponent<Rigidbody2D>().velocity.x < 0)
		{
			// At zero velocity neither branch runs, so the last facing is kept.
			playerGFX.puppet.flip = true;
		}
		else if(GetComponent<Rigidbody2D>().velocity.x > 0)
		{
			playerGFX.puppet.flip = false;
		}
	}
	
	void Update()
	{
		//stick to ground
		//------------------
		PlaceOnGround();
	}
	
	void PlaceOnGround()
	{
		hitInfo = Physics2D.Raycast(transform.position , -transform.up , 100 , layerMask);
		if(hitInfo)
		{
			transform.position = new Vector3(transform.position.x , hitInfo.point.y + groundDistance , transform.position.z);
		}
	}
	
	void OnCollisionStay2D(Collision2D other)
	{
		playerGFX.animator.SetFloat("RunSpeed" , 0);
	}
	
	public void ChangeRunAnimSpeed(float newSpeed)
	{
		runSpeed = newSpeed;
		runAnimSpeed = runSpeed / runSpeedReference;
		playerGFX.animator.SetFloat("runAnimSpeed" , runAnimSpeed);
	}
	
	public Vector2 GetFacing()
	{
		if(playerGFX.puppet.flip)
		{
			return -Vector2.right; 
		}
		return Vector2.right;
	}
	
	public Animator GetAnimator()
	{
		return playerGFX.animator;
	}
}
