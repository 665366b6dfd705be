using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level-select menu's data: the level collection and the levels' preview sprites.
/// </summary>
public class UILevelManager : MonoBehaviour
{
	public static UILevelManager instance;

	[HideInInspector]
	public LevelCollectionContainer lCollection;
	public PreviewCollection pCollection;

	void Awake()
	{
		instance = this;
		lCollection = ProgressManager.lCollection;
	}

	[Serializable]
	public class Preview
	{
		public string guid;
		public Sprite sprite;
	}

	/// <summary>
	/// Preview sprites by level guid.
	/// </summary>
	[Serializable]
	public class PreviewCollection
	{
		public List<Preview> previews = new List<Preview>();

		public Sprite GetSpriteByGUID(string guid)
		{
			foreach (Preview preview in previews)
			{
				if (preview.guid == guid)
				{
					return preview.sprite;
				}
			}
			return null;
		}
	}
}
