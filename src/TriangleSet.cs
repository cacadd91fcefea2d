using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The triangle index list of one sub-mesh, three indices per triangle, in the order given.
/// </summary>
public class TriangleSet
{
	public List<int> indices = new List<int>();

	public void AddTriangle(int a, int b, int c)
	{
		indices.Add(a);
		indices.Add(b);
		indices.Add(c);
	}
}
