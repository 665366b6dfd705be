using UnityEngine;

public class LevelParticles : MonoBehaviour {
    ParticleSystem myPSystem;

    public float particleSpeed = 0.2f;

    ParticleSystem.Particle[] particles;

	// Use this for initialization
	void Start ()
	{
	    // Covers the whole camera area, placed at z = -50.
	    Bounds camBounds = FindObjectOfType<CameraController>().cameraBounds.bounds;
        transform.position = new Vector3(camBounds.center.x, camBounds.center.y, -50);
        transform.localScale = new Vector3(camBounds.size.x, camBounds.size.y, 1);

	    myPSystem = this.RequireComponent<ParticleSystem>();
        
        // Emission grows with the covered size: a 300x400 area has magnitude about 500, which
        // multiplies the rate by 5.
        myPSystem.emissionRate = (transform.localScale.magnitude / 100) * myPSystem.emissionRate;

	    // The buffer is sized once from maxParticles, so raising that value later truncates reads.
	    particles = new ParticleSystem.Particle[myPSystem.maxParticles];
	}
	
	// LateUpdate is called once per frame after update (which keeps stuff anchored to the camera)
	void LateUpdate () {
        int particleCount = myPSystem.GetParticles(particles);
        Vector2 gravity = LevelManager.Instance().gravityVector;

	    // Velocity is overwritten every frame, so particles drift along gravity at a fixed speed.
	    for (int i = 0; i < particleCount; i++)
	    {
            // Accelerate in the same direction as the player
            particles[i].velocity = gravity * particleSpeed;
	    }

        myPSystem.SetParticles(particles, particleCount);
	}
}
