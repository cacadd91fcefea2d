using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders clicked elements so the topmost comes first: an element nested deeper in the hierarchy is
/// drawn over its parents, and of two at the same depth the smaller one lies on the larger.
/// </summary>
public class ElementSorter : IComparer<Element2D>
{
	public int Compare(Element2D a, Element2D b)
	{
		int depth = Depth(b.transform).CompareTo(Depth(a.transform));
		if (depth != 0)
		{
			return depth;
		}
		return (a.rect.width * a.rect.height).CompareTo(b.rect.width * b.rect.height);
	}

	static int Depth(Transform t)
	{
		int depth = 0;
		while (t.parent != null)
		{
			t = t.parent;
			depth++;
		}
		return depth;
	}
}
