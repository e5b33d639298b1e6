using UnityEngine;

/// <summary>
/// Example script used to equip several items at start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Item IDs.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Equips each listed item with random quality and level, then removes this component whether
	/// or not anything was equipped.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Random.Range excludes its upper bound, so quality is drawn from 0 to 11.
			int count = 12;

			// Run through all item IDs
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				// Look up the item
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					// Create an item
					InvGameItem gameItem = new InvGameItem(itemID, baseItem);

					// Randomize its quality
					gameItem.quality = (InvGameItem.Quality)Random.Range(0, count);

					// Randomize the item level
					gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip it!
					eq.Equip(gameItem);
				}
				else
				{
					// Unknown IDs are logged and skipped, and the rest still equip.
					Debug.LogWarning("Can't resolve the item ID of " + itemID);
				}
			}
		}

		// Destroy this script as it's no longer needed
		Destroy(this);
	}
}
