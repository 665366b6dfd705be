using System.IO;

/// <summary>
/// An object whose state LevelManager saves and restores when the level resets.
/// </summary>
public interface IResettable
{
	void SaveObjectState(BinaryWriter writer);
	void RestoreObjectState(BinaryReader reader);
}
