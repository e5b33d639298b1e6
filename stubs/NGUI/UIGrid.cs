// Stands in for NGUI's UIGrid and UITable: lay active children out in order, one fixed cell apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		NGUITools.LayOut(transform, cellHeight);
	}
}

public class UITable : UIGrid
{
}
