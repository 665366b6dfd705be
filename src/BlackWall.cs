/*
 * Moves a wall along wallDirection that chases the player, backs off while the player faces it,
 * and kills the player once they are more than deathDistance behind it. Update shows a hole in the
 * wall around the player, sets the volume by distance, and moves the wall with SmoothDamp, using
 * velocity and velocityChange as state kept between frames. After a kill, deathFade shrinks the
 * hole and keeps the wall advancing, even while objects are frozen.
 */
using UnityEngine;
using System.IO;

public class BlackWall : MonoBehaviour, IResettable {
	public Player player;
	
	public Vector2 wallDirection = Vector2.right;
	
	public float holeSize = 2.75f;
	public float holeHardness = 0.2f;
	public float deathDistance = 3f;
	public bool doesRetreat = true;
	
	public float maxRetreatDistance = 10f;
	public float advanceSpeed = 3.5f;
	public float retreatSpeed = 1.5f;
	public float accelerationTime = 0.5f;
	
	private float velocity;
	private float velocityChange;
	
	[Range(0, 1)]
	public float maxVolume;
	
	public float maxAudibleDistance = 10f;
	
	private bool deathFade;
	private Renderer myRenderer;
	private AudioSource myAudioSource;

	void Awake() {
		myRenderer = this.GetComponent<Renderer>();
		myAudioSource = this.GetComponent<AudioSource>();

		// On mobile quality, noise is written into the mesh's vertex colors and the material
		// switches to its per-vertex keyword.
		if (Startup.gfxQuality == Startup.GFXQuality.Mobile) {
			Mesh mesh = this.GetComponent<MeshFilter>().mesh;
			mesh.colors = new Color[mesh.vertices.Length];
			mesh.colors = GetNoiseForVertexColor(76, 76);

			myRenderer.material.DisableKeyword("PERVERTEX_OFF");
			myRenderer.material.EnableKeyword("PERVERTEX_ON");
		}
	}

	void Start () {
		if (player == null) {
			player = FindObjectOfType<MainPlayer>();
		}

		velocity = 0.0f;
		velocityChange = 0.0f;
		
		this.gameObject.layer = LayerMask.NameToLayer("Lighting2D");
		myRenderer.sortingLayerName = "Level";
		myRenderer.sortingOrder = 12;
	}
	
	void Update () {
		if (deathFade) {
			holeSize = Mathf.MoveTowards(holeSize, 0.0f, Time.deltaTime);
			
			velocity = Mathf.SmoothDamp(velocity, advanceSpeed, ref velocityChange, accelerationTime);
			this.transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World);
		}
		
		// This is sent every frame before the freeze check, so the hole keeps following the player
		// while objects are frozen.
		Vector4 holeParameters = new Vector4(holeSize,
		                                     holeHardness,
		                                     player.transform.position.x,
		                                     player.transform.position.y);

		
		myRenderer.material.SetVector("_HoleParameters", holeParameters);
		
		if (LevelManager.Instance().freezeObjects) {
			return;
		}

		Vector2 wallToPlayer = player.transform.position - this.transform.position;
		// The distance is positive while the player is ahead of the wall along wallDirection and
		// negative once the wall has passed them.
		float signedDistance = Vector2.Dot(wallToPlayer, wallDirection);
		
		// For example, with maxAudibleDistance 10 and the player 4 units ahead, (10-4)/10 gives
		// 0.6 of maxVolume; 10 or more units ahead is silent, and at or behind the wall is full
		// volume.
		float interpolant = Mathf.Clamp((maxAudibleDistance - signedDistance) / maxAudibleDistance, 0.0f, 1.0f);
		float volume = interpolant * maxVolume;

		myAudioSource.volume = AudioManager.Instance().AdjustSoundVolume(volume);

		// The wall retreats only while the player faces back toward it and is less than
		// maxRetreatDistance ahead; otherwise it advances.
		if (Vector2.Dot(player.GetFacing(), wallDirection) < -0.5f && doesRetreat) {
			if (signedDistance < maxRetreatDistance) {
				// When wallDirection has a nonzero x, any forward velocity is dropped so the
				// retreat starts from rest.
				if(wallDirection.x < 0 && velocity > 0){velocity = 0;}
				if(wallDirection.x > 0 && velocity > 0){velocity = 0;}
				velocity = Mathf.SmoothDamp(velocity, -retreatSpeed, ref velocityChange, accelerationTime);
				this.transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World); // Looks better when the black wall passes through static objects
			}
		} else {
			if(wallDirection.x < 0 && velocity < 0){velocity = 0;}
			if(wallDirection.x > 0 && velocity < 0){velocity = 0;}
			velocity = Mathf.SmoothDamp(velocity, advanceSpeed, ref velocityChange, accelerationTime);
			this.transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World); // Looks better when the black wall passes through static objects
		}

		// Setting deathFade keeps the wall moving and the hole shrinking on later frames.
		if (signedDistance < -deathDistance) {
			player.Kill(Player.CauseOfDeath.BlackWall);
			deathFade = true;
		}
	}

	private static Texture2D noiseTex = null;

	public static Color[] GetNoiseForVertexColor(int width, int height) {
		// The texture is loaded once and kept in a static field shared by all walls; if it is
		// missing, the method returns null.
		if (noiseTex == null) {
			noiseTex = Resources.Load("T_fx_blackWallNoiseAtlas") as Texture2D;
			
			if (noiseTex == null) {
				Debug.LogWarning("NO mobileNoiseTex found!");
				return null;
			}
		}
		
		// This reads a width by height block starting at the texture's lower-left corner.
		return noiseTex.GetPixels(0, 0, width, height);
	}
	
	/// <summary>
	/// Fields are written in the same order that RestoreObjectState reads them back.
	/// </summary>
	public void SaveObjectState(BinaryWriter writer) {
		writer.WriteTransform(this.transform);
		writer.Write(holeSize);
		writer.Write(holeHardness);
		writer.Write(velocity);
		writer.Write(velocityChange);
	}
	
	public void RestoreObjectState(BinaryReader reader) {
		reader.ReadTransform(this.transform);
		holeSize = reader.ReadSingle();
		holeHardness = reader.ReadSingle();
		velocity = reader.ReadSingle();
		velocityChange = reader.ReadSingle();
		
		deathFade = false;
	}
}
