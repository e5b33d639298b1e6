// Stands in for NGUI's item example: InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
	public string iconName;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public int baseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; mBaseItem = bi; }

	public InvBaseItem baseItem { get { return mBaseItem; } }

	public string name { get { return (mBaseItem == null) ? null : quality + " " + mBaseItem.name; } }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// Every item database in the scene.
	public static InvDatabase[] list
	{
		get
		{
			Object[] found = FindObjectsOfType(typeof(InvDatabase));
			InvDatabase[] dbs = new InvDatabase[found.Length];
			for (int i = 0; i < found.Length; ++i) dbs[i] = (InvDatabase)found[i];
			return dbs;
		}
	}

	// id = (databaseID << 16) | id16
	public static InvBaseItem FindByID(int id)
	{
		int dbID = id >> 16, itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	public InvGameItem[] equippedItems { get { return mItems; } }

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	// Puts the item in the slot and returns the previous one; an item of another slot is handed back.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		int index = (int)slot - 1;
		InvGameItem prev = mItems[index];
		mItems[index] = item;
		GameObject prefab = (item != null) ? item.baseItem.attachment : null;
		// InvAttachmentPoint is one of the game's scripts, which this library can't reference: found by name.
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
		{
			System.Type t = mb.GetType();
			if (t.Name == "InvAttachmentPoint" && slot.Equals(t.GetField("slot").GetValue(mb)))
				t.GetMethod("Attach").Invoke(mb, new object[] { prefab });
		}
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int index = (int)slot - 1;
		return (index >= 0 && index < mItems.Length) ? mItems[index] : null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;

	// The item picked up by a click and not yet dropped.
	public static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	void Update()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = (item != null) ? item.name : "";
		if (icon != null) icon.spriteName = (item != null) ? item.baseItem.iconName : null;
	}

	/// <summary>
	/// Unlike NGUI's UIItemSlot, a pick-up or drop here plays no sound and sets no cursor icon; it
	/// only swaps items through Replace.
	/// </summary>
	void OnClick()
	{
		if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
		else if (observedItem != null) mDraggedItem = Replace(null);
	}
}

/// <summary>
/// Unlike NGUI's UIItemStorage, no slot widgets are built from a template at start; this class only
/// holds the item list.
/// </summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public List<InvGameItem> items = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return (slot >= 0 && slot < items.Count) ? items[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		while (items.Count <= slot) items.Add(null);
		InvGameItem prev = items[slot];
		items[slot] = item;
		return prev;
	}
}
