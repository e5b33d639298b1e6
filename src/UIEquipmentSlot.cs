using UnityEngine;

/// <summary>
/// Displays an equipment slot into which it should drop items onto.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Without equipment the slot shows nothing, and a drop hands the item back unchanged.
	/// </summary>
	public InvEquipment equipment;  // Optional, just makes the setup process easier
	public InvBaseItem.Slot slot;

	// Item shown in the slot
	protected override InvGameItem observedItem
	{
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	// Called when the user finishes dragging an item into this slot and releases the mouse button (drop event)
	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
