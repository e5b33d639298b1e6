using UnityEngine;

/// <summary>
/// Displays an item slot that drops items into the item storage container.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Without storage the slot shows nothing, and a drop hands the item back unchanged.
	/// </summary>
	public UIItemStorage storage;   // Optional, just makes the setup process easier
	public int slot = 0;

	// Item shown in the slot
	protected override InvGameItem observedItem
	{
		get { return (storage != null) ? storage.GetItem(slot) : null; }
	}

	// Called when the user finishes dragging an item into this slot and releases the mouse button (drop event)
	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
