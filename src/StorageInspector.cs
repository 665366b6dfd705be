using System.Reflection;
using Trollpants.CloudOnce;

/// <summary>
/// The game's saved values: the repository reads and writes each key through its cloud-synced
/// slot in CloudVariables, named "InBetween_" + key.
/// </summary>
public class StorageInspector
{
	private const string slotPrefix = "InBetween_";

	private static StorageInspector _repository;
	public static StorageInspector repository
	{
		get
		{
			// A scene started without Startup (a level loaded directly) makes its own repository.
			if (_repository == null)
			{
				InstantiateInspector();
			}
			return _repository;
		}
	}

	public static void InstantiateInspector()
	{
		_repository = new StorageInspector();
	}

	/// <summary>
	/// An empty slot holds nothing yet, so the default is returned.
	/// </summary>
	public string GetString(string key, string defaultValue)
	{
		string value = (string)Slot(key).GetValue(null, null);
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	public void SetString(string key, string value)
	{
		Slot(key).SetValue(null, value, null);
	}

	public void DeleteKey(string key)
	{
		Slot(key).SetValue(null, string.Empty, null);
	}

	private static PropertyInfo Slot(string key)
	{
		return typeof(CloudVariables).GetProperty(slotPrefix + key);
	}
}
