/*
 * Serializable level entry pairing a scene object with a guid, a name and an id that defaults to
 * -1.
 */
using UnityEngine;

[System.Serializable]
public class LevelCollectionLevel
{
	public Object scene;

	public string guid
	{
		get
		{
			return this._guid;
		}
		set
		{
			this._guid = value;
		}
	}
	/// <summary>
	/// While a scene is assigned, reading the name copies scene.name into the serialized _name, so
	/// the stored name follows the scene; without one the last stored name is returned.
	/// </summary>
	public string name
	{
		get
		{
			if (scene == null)
			{
				return this._name;
			}
			else
			{
				this._name = scene.name;
				return this._name;
			}
		}
		set
		{
			_name = value;
		}
	}

	public int id = -1;

	[SerializeField]
	private string _guid;

	[SerializeField]
	private string _name;

	public LevelCollectionLevel()
	{
		this.scene = null;
		this.guid = null;
	}

	public LevelCollectionLevel Clone()
	{
		return new LevelCollectionLevel()
		{
			scene = scene,
			guid = guid,
			name = name,
			id = id
		};
	}
}
