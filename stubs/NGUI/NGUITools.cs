// Stands in for NGUI's NGUITools: child creation, panel depth, activity and random helpers.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Place(parent, go);
		return go;
	}

	static void Place(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Makes the object's panels the front-most ones (highest depth).
	public static void BringForward(GameObject go)
	{
		if (go == null) return;
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
			p.depth = ++UIPanel.topDepth;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	// Inclusive of max.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	// Used by UIGrid and UITable: active children in order at 0, -cellHeight * i.
	internal static void LayOut(Transform t, float cellHeight)
	{
		int i = 0;
		for (int c = 0; c < t.childCount; ++c)
		{
			Transform child = t.GetChild(c);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, -cellHeight * i, child.localPosition.z);
			++i;
		}
	}
}
