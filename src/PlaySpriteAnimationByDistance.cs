/*
 * Scrubs a sprite animation by the Player's horizontal position inside this object's trigger. On
 * enter it saves the current animation name and whether it was playing, stops it, and switches to
 * animationName. While the Player stays, OnTriggerStay2D maps x across the collider bounds to a
 * frame and jumps there. On exit it plays playAfterName, or restores the saved animation and
 * resumes it only if it had been playing. _triggered keeps a second entry from overwriting the
 * saved state.
 */
using UnityEngine;

public class PlaySpriteAnimationByDistance : MonoBehaviour{


	public AnimateTiledTextureAdvanced spriteAnimation;
    public string animationName;

    private bool _triggered = false;
    private Player player;
    /// <summary>
    /// Holds the player x first and then the frame index; it is reset to 0 on exit.
    /// </summary>
    private float posX = 0;
    [System.Serializable]
    public enum Mode{
        forward,
        pingPong,
        reverse
    }
    public Mode mode;
    /// <summary>
    /// Empty means the saved animation is restored on exit instead.
    /// </summary>
    public string playAfterName = string.Empty;
    private string restoreAnimName = string.Empty;
    private bool shouldPlay = false;
	// Use this for initialization
	void Awake () {
        // Forces the collider into trigger mode so the OnTrigger callbacks fire; a Collider2D must
        // be on this GameObject.
        GetComponent<Collider2D>().isTrigger = true;
	}

    void Update(){
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (_triggered)
            return;

        if (other.gameObject.GetComponent<Player>() != null)
        {
            _triggered = true;
            // The name and playing state are read before Stop, so they reflect the state before
            // this switch.
            restoreAnimName = spriteAnimation.GetAnimation();
            shouldPlay = spriteAnimation.Playing();
            spriteAnimation.Stop();
            spriteAnimation.SetAnimation(animationName);
            player = other.gameObject.GetComponent<Player>();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!_triggered)
            return;

        if (other.gameObject.GetComponent<Player>() != null)
        {
            
            _triggered = false;
            if (playAfterName != string.Empty)
            {
                spriteAnimation.SetAnimation(playAfterName);
                spriteAnimation.Play();
            }
            else
            {
                spriteAnimation.SetAnimation(restoreAnimName);
                if (shouldPlay) spriteAnimation.Play();
                
            }
            player = null;
            posX = 0;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // The stored player is used whichever collider is reported. Scrubbing stops once the
        // current animation is no longer animationName.
        if(player != null && spriteAnimation.GetAnimation() == animationName)
        {
            posX = player.transform.localPosition.x;
            if(mode == Mode.pingPong)
            {
                // Ping-pong maps the left half from startIndex up to GetAnimationPosition().x at
                // the center, and the right half back down to startIndex.
                if(posX > GetComponent<Collider2D>().bounds.center.x)
                {
                    posX = SuperLerp(spriteAnimation.GetAnimationPosition().x, 
                                     spriteAnimation.startIndex, 
                                     GetComponent<Collider2D>().bounds.center.x, 
                                     GetComponent<Collider2D>().bounds.max.x, 
                                     posX);
                }
                else
                {
                    posX = SuperLerp(spriteAnimation.startIndex, 
                                     spriteAnimation.GetAnimationPosition().x, 
                                     GetComponent<Collider2D>().bounds.min.x, 
                                     GetComponent<Collider2D>().bounds.center.x, 
                                     posX);
                }
            }
            else if(mode == Mode.forward)
            {
                // Forward maps the left edge to startIndex and the right edge to
                // GetAnimationPosition().x. Reverse swaps these ends.
                posX = SuperLerp(spriteAnimation.startIndex, 
                                 spriteAnimation.GetAnimationPosition().x, 
                                 GetComponent<Collider2D>().bounds.min.x, 
                                 GetComponent<Collider2D>().bounds.max.x, 
                                 posX);
            }
            else if (mode == Mode.reverse)
            {
                posX = SuperLerp(spriteAnimation.GetAnimationPosition().x,
                                 spriteAnimation.startIndex,
                                 GetComponent<Collider2D>().bounds.min.x,
                                 GetComponent<Collider2D>().bounds.max.x,
                                 posX);
            }
            // The cast truncates, so 4.9 becomes frame 4.
            spriteAnimation.GoTo((int)posX);
        }
    }

	/// <summary>
	/// Values outside from2..to2 clamp to from or to, so equal bounds never divide by zero. With 0,
	/// 10, 2, 6 and value 3, the result is 10 × 0.25 = 2.5.
	/// </summary>
	public float SuperLerp(float from, float to, float from2, float to2, float value){
		if(value <= from2) return from;
		else if(value >= to2) return to;
		return (to - from) * ((value - from2) / (to2 - from2)) + from;
	}
}
