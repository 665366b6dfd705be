using System.Collections.Generic;
using UnityEngine;

namespace GentlyMad
{
	/// <summary>
	/// Splits every triangle of a mesh into level x level smaller ones, so a flat quad gets inner
	/// vertices. Positions, normals and UVs are interpolated across each triangle.
	/// </summary>
	public static class SubdivideMesh
	{
		public static void Subdivide(Mesh mesh, int level)
		{
			Vector3[] oldVertices = mesh.vertices;
			Vector3[] oldNormals = mesh.normals;
			Vector2[] oldUVs = mesh.uv;
			int[] oldTriangles = mesh.triangles;

			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();

			for (int t = 0; t < oldTriangles.Length; t += 3)
			{
				int a = oldTriangles[t], b = oldTriangles[t + 1], c = oldTriangles[t + 2];
				int first = vertices.Count;
				// Grid point (i, j) lies i steps from a towards b and j steps from a towards c.
				for (int j = 0; j <= level; j++)
				{
					for (int i = 0; i + j <= level; i++)
					{
						float u = (float)i / level, v = (float)j / level;
						vertices.Add(oldVertices[a] + (oldVertices[b] - oldVertices[a]) * u + (oldVertices[c] - oldVertices[a]) * v);
						if (oldNormals.Length > 0) normals.Add(oldNormals[a] + (oldNormals[b] - oldNormals[a]) * u + (oldNormals[c] - oldNormals[a]) * v);
						if (oldUVs.Length > 0) uvs.Add(oldUVs[a] + (oldUVs[b] - oldUVs[a]) * u + (oldUVs[c] - oldUVs[a]) * v);
					}
				}
				// Each grid cell holds one triangle facing like the original, and one more inside
				// the grid; both keep the original winding.
				for (int j = 0; j < level; j++)
				{
					for (int i = 0; i + j < level; i++)
					{
						triangles.Add(first + Index(i, j, level));
						triangles.Add(first + Index(i + 1, j, level));
						triangles.Add(first + Index(i, j + 1, level));
						if (i + j < level - 1)
						{
							triangles.Add(first + Index(i + 1, j, level));
							triangles.Add(first + Index(i + 1, j + 1, level));
							triangles.Add(first + Index(i, j + 1, level));
						}
					}
				}
			}

			mesh.vertices = vertices.ToArray();
			mesh.normals = normals.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
		}

		// Row j holds level + 1 - j points and starts after the rows before it.
		private static int Index(int i, int j, int level)
		{
			return j * (level + 1) - j * (j - 1) / 2 + i;
		}
	}
}
