// Stands in for NGUI's UIButtonColor and UIButton: click handlers, enabled state tied to the BoxCollider.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public State state = State.Normal;
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			BoxCollider col = GetComponent<BoxCollider>();
			return col == null || col.enabled;
		}
		set
		{
			BoxCollider col = GetComponent<BoxCollider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}
