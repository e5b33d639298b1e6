using UnityEngine;

/// <summary>
/// Simple script allowing you to equip a random item from the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get a list of items in the database
		var items = InvDatabase.list[0].items;
		// Only the first database list is used, and an empty list equips nothing.
		if (items.Count == 0) return;

		// Count of items in the quality enumeration
		int count = 12;

		// Pick a random item
		int index = Random.Range(0, items.Count);
		// The index runs from 0 to Count - 1 and is also passed as the new item's ID.
		InvBaseItem baseItem = items[index];

		// Create an item
		InvGameItem gameItem = new InvGameItem(index, baseItem);

		// Randomize its quality
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, count);

		// Randomize the item level
		gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it!
		equipment.Equip(gameItem);
	}
}
