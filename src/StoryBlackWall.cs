/*
 * A black wall that trails the player along x and cuts a shader hole around the player. As it
 * closes in, it grows louder and raises the camera's blackWhiteFader. Nothing moves until the
 * first horizontal input, and after that every physics step updates the hole, moves the wall and
 * sets the volume.
 */
using UnityEngine;

public class StoryBlackWall : MonoBehaviour {
	
	public float holeSize = 2.75f;
	public float holeHardness = 0.2f;
	
	public StoryPlayer storyPlayer;
	public Transform maxPosition;
	
	public float maxRetreatDistance = 2.5f;
	public float approachSpeed = 0.02f;
	public float retreatSpeed = 0.04f;
	private Vector2 wallDirection = Vector2.right;
	
	public bool doesRetreat = true;
	
	private AudioSource audioSource;
	private float orgAudioVolume;
	
	private Lighting2DApplyLightingToCamera lightCamera;
	
	private bool doMovement;
	
	void Awake()
	{
		if(storyPlayer == null)
		{
			storyPlayer = FindObjectOfType<StoryPlayer>();
		}
		
		audioSource = GetComponent<AudioSource>();
		orgAudioVolume = 1.0f;
		audioSource.volume = 0.0f;
		
		lightCamera = FindObjectOfType<Lighting2DApplyLightingToCamera>(); 
		
		// At Mobile quality the mesh gets noise vertex colors and the shader switches to its
		// per-vertex variant.
		if(Startup.gfxQuality == Startup.GFXQuality.Mobile)
		{
			Mesh m = GetComponent<MeshFilter>().mesh;
			m.colors = new Color[m.vertices.Length];
			m.colors = BlackWall.GetNoiseForVertexColor(76, 76);
			GetComponent<Renderer>().material.DisableKeyword("PERVERTEX_OFF");
			GetComponent<Renderer>().material.EnableKeyword("PERVERTEX_ON");
		}
	}

	void OnEnable()
	{
		audioSource.Play();
		audioSource.volume = 0.0f;
	}
	
	void FixedUpdate () {
		
		if(!doMovement)
		{
			// Input past 0.1 in either direction starts movement, and doMovement is never cleared
			// afterward.
			if(InputManager.GetAxis("LeftRight") > 0.1f || InputManager.GetAxis("LeftRight") < -0.1f)
			{
				doMovement = true;
			}
			
			return;
		}
		
		Vector4 hole = new Vector4(holeSize, holeHardness, storyPlayer.transform.position.x, storyPlayer.transform.position.y);
		GetComponent<Renderer>().material.SetVector("_HoleParameters", hole);

		Vector2 distanceVector = (storyPlayer.transform.position - transform.position);
		
		// This value is positive when the player is to the wall's right along wallDirection.
		float distFactor = Vector2.Dot(distanceVector, wallDirection);
		
		// When the player faces away from wallDirection and is closer than maxRetreatDistance, the
		// wall eases toward a point maxRetreatDistance left of the player, covering retreatSpeed
		// of the gap each step.
		if(Vector2.Dot(storyPlayer.GetFacing(), wallDirection) < -0.5f && doesRetreat)
		{
			if(distFactor < maxRetreatDistance)
			{
				Vector3 moveTo = storyPlayer.transform.position + maxRetreatDistance * (-Vector3.right);
				moveTo = new Vector3(moveTo.x, transform.position.y, transform.position.z);
				transform.position = Vector3.Lerp(transform.position, moveTo, retreatSpeed);
			}
		}
		else
		{
			if(distFactor > -maxRetreatDistance)
			{
				Vector3 moveTo = storyPlayer.transform.position + (-maxRetreatDistance) * (-Vector3.right);
				moveTo = new Vector3(moveTo.x, transform.position.y, transform.position.z);
				
				// Otherwise the wall eases toward maxRetreatDistance right of the player and slows
				// near maxPosition. Two units short of it, with approachSpeed 0.02, the factor is
				// 0.02 × 0.4 = 0.008, and past it the wall stops.
				float maxPositionDiffFactor = approachSpeed * Mathf.Clamp01((maxPosition.position.x - transform.position.x) / 5.0f);
				
				if(transform.position.x > maxPosition.position.x)
				{
					maxPositionDiffFactor = 0.0f;
				}
				
				transform.position = Vector3.Lerp(transform.position, moveTo, maxPositionDiffFactor);
			}
		}
		
		// Volume falls linearly over 3 units of player lead, so a lead of 1.5 gives 0.5. The fader
		// takes half of this raw value before the music volume adjustment.
		audioSource.volume = 1.0f - Mathf.Clamp((storyPlayer.transform.position.x - transform.position.x), 0.0f, 3.0f) / 3.0f;
		lightCamera.blackWhiteFader = audioSource.volume * 0.5f;
		audioSource.volume = AudioManager.Instance().AdjustMusicVolume(audioSource.volume * orgAudioVolume);
	}
}
