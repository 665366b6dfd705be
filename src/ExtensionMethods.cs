using System.IO;
using UnityEngine;

/// <summary>
/// Helpers the scripts call on components and game objects, and on the streams LevelManager saves
/// level state into. Each Read reads back what the matching Write wrote, in the same order.
/// </summary>
public static class ExtensionMethods
{
	/// <summary>
	/// Gets the component, adding it first when the object has none.
	/// </summary>
	public static T RequireComponent<T>(this Component self) where T : Component
	{
		T component = self.GetComponent<T>();
		if (component == null) component = self.gameObject.AddComponent<T>();
		return component;
	}

	/// <summary>
	/// The first component implementing the interface T, or null.
	/// </summary>
	public static T GetInterfaceComponent<T>(this GameObject self) where T : class
	{
		foreach (Component component in self.GetComponents<Component>())
		{
			T found = component as T;
			if (found != null) return found;
		}
		return null;
	}

	public static void Write(this BinaryWriter writer, Vector2 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
	}

	public static void Write(this BinaryWriter writer, Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	public static Vector2 ReadVector2(this BinaryReader reader)
	{
		return new Vector2(reader.ReadSingle(), reader.ReadSingle());
	}

	public static Vector3 ReadVector3(this BinaryReader reader)
	{
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}

	public static void WriteTransform(this BinaryWriter writer, Transform transform)
	{
		writer.Write(transform.localPosition);
		Quaternion rotation = transform.localRotation;
		writer.Write(rotation.x);
		writer.Write(rotation.y);
		writer.Write(rotation.z);
		writer.Write(rotation.w);
		writer.Write(transform.localScale);
	}

	public static void ReadTransform(this BinaryReader reader, Transform transform)
	{
		transform.localPosition = reader.ReadVector3();
		transform.localRotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		transform.localScale = reader.ReadVector3();
	}

	/// <summary>
	/// Writes the object's index in LevelManager's reference list, or -1 for none.
	/// </summary>
	public static void WriteReference(this BinaryWriter writer, Component reference)
	{
		writer.Write(reference != null ? LevelManager.Instance().SaveReference(reference.gameObject) : -1);
	}

	public static T ReadReference<T>(this BinaryReader reader) where T : Component
	{
		GameObject obj = LevelManager.Instance().RetrieveReference(reader.ReadInt32());
		return obj != null ? obj.GetComponent<T>() : null;
	}
}
