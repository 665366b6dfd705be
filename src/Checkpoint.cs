using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
	private const float chargeIntensity = 5f;			// Max value of the self-light when charging up completely.
	private const float flashIntensity = 25f;			// Max value of the self-light when flashing.
	private const float activatedIntensity = 7.5f;		// Avr value of the self-light when the checkpoint is active.
	private const float pulsateSpeed = 1.6f;			// The speed of the pulsating effect.
	private const float pulsateAmplitude = 2f;			// The amplitude of the pulsating effect.

	[Tooltip("The time it takes to activate this checkpoint.")]
	public float timeToCharge = 1.5f;					// The time it takes to activate this checkpoint.

	private MainPlayer player;							// The main player of the level.
	private float chargeTimer = 0f;						// The current amount of time this chechpoint was waiting.
	private bool waitForFlash = false;					// Whether the light of the checkpoint is racing to flash intensity.
	private Light2D myLight;							// The ligth of this checkpoint.
	private float lightIntensity;						// The current intense of the light.

	private void Start ()
	{
		player = LevelManager.Instance().mainPlayer;
		myLight = GetComponentInChildren<Light2D>();
	}
	private void Update () 
	{
		if (waitForFlash)
		{
			// Climbs at 100 units per second, so reaching the flash value of 25 takes about a
			// quarter of a second before the pulse or charge logic takes over.
			lightIntensity = Mathf.MoveTowards(lightIntensity, flashIntensity, Time.deltaTime * 100f);
			if (lightIntensity >= flashIntensity) waitForFlash = false;
		}
		else if (LevelManager.Instance().usedCheckpoint == this)
		{
			// If this is the used checkpoint, pulsate the light.
			lightIntensity = Mathf.MoveTowards(lightIntensity, activatedIntensity + pulsateAmplitude * Mathf.Sin (Time.time * pulsateSpeed), Time.deltaTime * 50f);
		}
		else
		{
			// If this is not the used checkpoint, charge up the light. 
			float targetLight = chargeTimer / timeToCharge * chargeIntensity;
			lightIntensity = Mathf.MoveTowards(lightIntensity, targetLight, Time.deltaTime * 175f);
		}
		// The intensity drives the light's range, not its brightness.
		myLight.lightRange = lightIntensity;
	}
	private void OnTriggerStay2D (Collider2D other) 
	{
		if (other.gameObject != player.gameObject) return;
		if (player.IsDead())
		{
			return;
		}
		// Charging only counts while the player stands on the checkpoint's floor, where gravity
		// points opposite its up axis; any other gravity restarts the charge.
		if (!Utilities.GravityEqual(player.GetGravityVector(), -transform.up))
		{
			chargeTimer = 0f;
			return;
		}
		chargeTimer += Time.deltaTime;
		// The window of one second after the charge time lets activation fire once; adding 2
		// pushes the timer past it so staying inside never saves again.
		if (chargeTimer >= timeToCharge && chargeTimer < timeToCharge + 1f)
		{
			ActivateCheckpoint();
			chargeTimer += 2f;
		}
	}
	private void OnTriggerExit2D (Collider2D other)
	{
		if (other.gameObject == player.gameObject) chargeTimer = 0f;
	}
	/// <summary>
	/// Saves the level with this checkpoint as the used one, which switches its light from charging
	/// to pulsing.
	/// </summary>
	private void ActivateCheckpoint ()
	{
		waitForFlash = true;
		AudioManager.Instance().Play2D("checkpointSet", 1f, 1f);
		LevelManager.Instance().SaveLevel(this);
	}
	public void ResetPlayer ()
	{
		// Puts the timer past the activation window so a player respawned inside the trigger does
		// not save again at once, and the light stays at full charge.
		chargeTimer = timeToCharge + 2f;
	}
}
