using UnityEngine;

// NGUI's item example (scene Inventory): a character with attachment points, an item database, equipment and storage slots, a viewport camera.
public static partial class Scenes
{
	static readonly InvBaseItem.Slot[] Slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body };

	public static void Inventory()
	{
		GameObject eye = Make("Main Camera", typeof(Camera));
		eye.tag = "MainCamera";
		InvEquipment equipment = Add<InvEquipment>("Character");
		foreach (InvBaseItem.Slot slot in Slots) Add<InvAttachmentPoint>("Character/" + slot).slot = slot;
		InvDatabase db = Add<InvDatabase>("ItemDatabase");
		string[] names = { "Sword", "Shield", "Armor", "Axe" };
		for (int i = 0; i < names.Length; i++)
			db.items.Add(new InvBaseItem { id16 = i, name = names[i], slot = Slots[i % Slots.Length], minItemLevel = 1, maxItemLevel = 10, attachment = Engine.Prefab(names[i]) });
		equipment.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 0, 1, 2 };
		foreach (InvBaseItem.Slot slot in Slots)
		{
			UIEquipmentSlot s = Add<UIEquipmentSlot>("UI Root/Equipment/" + slot);
			s.equipment = equipment;
			s.slot = slot;
			Slot(s);
		}
		UIItemStorage storage = Add<UIItemStorage>("UI Root/Storage");
		for (int i = 0; i < 4; i++)
		{
			UIStorageSlot s = Add<UIStorageSlot>("UI Root/Storage/Slot" + i);
			s.storage = storage;
			s.slot = i;
			Slot(s);
		}
		Make("UI Root/EquipRandomItem", typeof(BoxCollider)).AddComponent<EquipRandomItem>().equipment = equipment;
		UIViewport view = Make("UI Root/Viewport", typeof(Camera)).AddComponent<UIViewport>();
		view.sourceCamera = eye.GetComponent<Camera>();
		view.topLeft = Tr("UI Root/Window/TopLeft");
		view.bottomRight = Tr("UI Root/Window/BottomRight");
		view.topLeft.position = new Vector3(-2, 1, 10);
		view.bottomRight.position = new Vector3(2, -1, 10);
	}

	// A slot shows its item on a child label; a click picks the item up or drops the held one.
	static void Slot(UIItemSlot s)
	{
		s.label = Add<UILabel>(s.gameObject, "Label");
		s.gameObject.AddComponent<BoxCollider>();
	}
}
