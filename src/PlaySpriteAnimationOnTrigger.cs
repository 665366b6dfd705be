using UnityEngine;

/// <summary>
/// Plays the clips on the animattioned texture if inside of a trigger.
/// 
/// On enter is only played once on trigger enter, onStay anytime that the object is in the trigger and onExit once, when the object exits.
/// </summary>
[ExecuteInEditMode]
public class PlaySpriteAnimationOnTrigger : PlayOnTrigger 
{
	/// <summary>
	/// The tiled texture script, if not set it will automatically fill in during the awake.
	/// </summary>
	[Divider(2, 3, 3)]
	[Tooltip("Reference to the AnimateTiledTexture script")]
	public AnimateTiledTexture tiledTextureScript;

	/// <summary>
	/// The name of the clip of the on Enter.
	/// </summary>
	[Divider(2, 3, 3)]
	[Tooltip("Name of the clip on trigger enter")]
	public string onEnter;
	/// <summary>
	/// The name of the clip of the on Stay.
	/// </summary>
	[Tooltip("Name of the clip while in trigger")]
	public string onStay;
	/// <summary>
	/// The name of the clip of the on Exit.
	/// </summary>
	[Tooltip("Name of the clip on trigger exit")]
	public string onExit;

	/// <summary>
	/// The animations array, if it doesn't update delete the List in AnimateTiledTexture and make again.
	/// </summary>
	[Divider(2, 3, 3)]
	[Tooltip("See all available animations here")]
	[ReadOnly] public string[] animations; //this array is used just to show you what animations you can change, it's not used otherwise and it's update with the ConvertAnimations method.
	/// <summary>
	/// This stores the length from the last conversion. When it no longer matches the length of the
	/// sprite animation list, Update rebuilds the list in the editor.
	/// </summary>
	private int animationsCount = 0;

    private BoxCollider2D boxCollider;

    /// <summary>
    /// Passes the name of the scripts to the AnimatioTiledTexture component.
    /// Also makes sure that the collider is set to a tigger.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // ExecuteInEditMode also runs Awake in the editor. The colliders and references are only
        // changed in play mode, and the editor only refreshes the list of names.
        if (Application.isPlaying)
        {
            boxCollider = GetComponent<BoxCollider2D>();
            boxCollider.isTrigger = true;

            if (tiledTextureScript == null)
                tiledTextureScript = GetComponent<AnimateTiledTexture>();

            if (tiledTextureScript == null)
                Debug.LogWarning("No AnimateTiledTexture component present!");
        }
        else
        {
            ConvertAnimations();
        }
    }

	/// <summary>
	/// Converts the Animation fields into names of each animation and the animations into readable strings.
	/// </summary>
	private void ConvertAnimations()
	{
		if(tiledTextureScript != null)
		{
			System.Collections.Generic.List<AnimateTiledTexture.SpriteAnimation> list = tiledTextureScript.spriteAnimations;
			string[] _animations = new string[list.Count];

			for(int i=0; i<list.Count; i++)
			{
				_animations[i] = list[i].name + " | " + list[i].mode.ToString();
			}

			animations = _animations;
			animationsCount = _animations.Length;
		}
	}

	void Update()
	{
		if(!Application.isPlaying && tiledTextureScript != null && animationsCount != tiledTextureScript.spriteAnimations.Count)
			ConvertAnimations();
	}

    #region Overrides

    /// <summary>
    /// When the name is empty, nothing happens. tiledTextureScript is used without a null check, so
    /// it must be assigned or found in Awake.
    /// </summary>
    protected override void OnEnter(Collider2D other)
    {
        if (string.IsNullOrEmpty(onEnter))
            return;

        tiledTextureScript.SetAnimation(onEnter);
    }

    protected override void OnStay(Collider2D other)
    {
        if (string.IsNullOrEmpty(onStay))
            return;

        // This is called every physics step while the object is inside, so SetAnimation is applied
        // again each step.
        tiledTextureScript.SetAnimation(onStay);
    }

    protected override void OnExit(Collider2D other)
    {
        if (string.IsNullOrEmpty(onExit))
            return;

        tiledTextureScript.SetAnimation(onExit);
    }

    #endregion
}
