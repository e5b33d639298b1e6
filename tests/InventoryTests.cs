/*
 * These tests drive the inventory example scene with tap commands. They cover moving items between
 * equipment and storage slots, and the attachment point that spawns item prefabs under the
 * character. They also cover the viewport camera following two window corners, and resolving item
 * IDs. Item checks that a label's first word is a quality name before it returns the item name.
 * The constructor clears the static dragged item, so a drag left over from one test cannot carry
 * into the next.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// NGUI's item example (scene Inventory).
public class InventoryTests : HostTest
{
	/// <summary>
	/// E and S prefix the equipment and storage slot paths; Slots is in index order, matching
	/// equippedItems[i] and the Character child of the same name.
	/// </summary>
	const string E = "UI Root/Equipment/", S = "UI Root/Storage/";
	static readonly string[] Slots = { "Weapon", "Shield", "Body" };

	public InventoryTests() { UIItemSlot.mDraggedItem = null; }

	/// <summary>
	/// Gives the names of the direct children in transform order, which shows which prefab clones
	/// are attached.
	/// </summary>
	static string[] Children(string path) => Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();

	// A label shows "<quality> <item>".
	static string Item(string label)
	{
		string[] words = Text(label).Split(' ');
		// An empty label splits into one empty word, which is not a Quality name, so reading an
		// empty slot fails here.
		Assert.True(Enum.IsDefined(typeof(InvGameItem.Quality), words[0]), words[0]);
		return words[1];
	}

	[Fact]
	public void Equip()
	{
		Do("load Inventory");
		string[] items = { "Sword", "Shield", "Armor" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(items[i], Item(E + Slots[i] + "/Label"));
			Assert.Equal(new[] { items[i] + "(Clone)" }, Children("Character/" + Slots[i]));
			Assert.InRange(Get<InvEquipment>("Character").equippedItems[i].itemLevel, 1, 10);
		}
		// Each tap on equipment slot i followed by storage slot i moves that item into storage, so
		// all three equipment slots are empty before the random equip.
		for (int i = 0; i < 3; i++) Do("tap " + E + Slots[i], "tap " + S + "Slot" + i);
		Do("tap UI Root/EquipRandomItem");
		// Exactly one slot may be filled, and the clone attached under the character must match
		// the item on its label.
		string slot = Assert.Single(Slots, s => Text(E + s + "/Label") != "");
		Assert.Equal(new[] { Item(E + slot + "/Label") + "(Clone)" }, Children("Character/" + slot));
	}

	[Fact]
	public void ItemSlots()
	{
		Do("load Inventory");
		string sword = Text(E + "Weapon/Label");
		Do("tap " + E + "Weapon", "tap " + S + "Slot2");
		Assert.Equal("", Text(E + "Weapon/Label"));
		Assert.Equal(sword, Text(S + "Slot2/Label"));
		Assert.Empty(Children("Character/Weapon"));
		Do("tap " + S + "Slot2", "tap " + E + "Weapon");
		Assert.Equal("", Text(S + "Slot2/Label"));
		Assert.Equal(sword, Text(E + "Weapon/Label"));
		Assert.Equal(new[] { "Sword(Clone)" }, Children("Character/Weapon"));
	}

	static void AssertRect(Camera cam, float x, float y, float w, float h)
	{
		Assert.True(cam.enabled);
		// orthographicSize is expected to equal the rect height, so h appears twice in want; each
		// value is compared to three decimal places.
		float[] got = { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height, cam.orthographicSize }, want = { x, y, w, h, h };
		for (int i = 0; i < 5; i++) Assert.Equal(want[i], got[i], 3);
	}

	[Fact]
	public void Viewport()
	{
		Do("load Inventory", "wait 0.1");
		Camera cam = Get<Camera>("UI Root/Viewport");
		// Main camera: perspective 60 degrees, 1280x720; corners (-2, 1, 10) and (2, -1, 10).
		AssertRect(cam, 0.4026f, 0.4134f, 0.1949f, 0.1732f);
		Find("UI Root/Window/BottomRight").transform.position = new Vector3(4, -2, 10);
		Do("wait 0.1");
		AssertRect(cam, 0.4026f, 0.3268f, 0.2923f, 0.2598f);
		GameObject topLeft = Find("UI Root/Window/TopLeft");
		topLeft.SetActive(false);
		Do("wait 0.1");
		Assert.False(cam.enabled);
		topLeft.SetActive(true);
		Do("wait 0.1");
		Assert.True(cam.enabled);
	}

	[Fact]
	public void Attach_KeepsSamePrefab_ReplacesOther_NullRemoves()
	{
		Do("load Inventory");
		InvAttachmentPoint point = Get<InvAttachmentPoint>("Character/Weapon");
		point.transform.position = new Vector3(1, 2, 3);
		var items = Get<InvDatabase>("ItemDatabase").items;
		GameObject sword = Find("Character/Weapon/Sword(Clone)");
		// Attaching the same prefab returns the existing clone. A different prefab replaces it,
		// and the wait lets Unity's deferred destroy finish, after which the old object compares
		// as false.
		Assert.Same(sword, point.Attach(items[0].attachment));
		GameObject axe = point.Attach(items[3].attachment);
		Do("wait 0.02");
		Assert.False(sword);
		Assert.Equal(new[] { "Axe(Clone)" }, Children("Character/Weapon"));
		Assert.Equal(point.transform.position, axe.transform.position);
		point.Attach(null);
		Do("wait 0.02");
		Assert.Empty(Children("Character/Weapon"));
	}

	[Fact]
	public void Replace_WithoutContainer_HandsItemBack()
	{
		Do("load Inventory");
		string sword = Text(E + "Weapon/Label");
		// With no container behind Slot1 or Shield, neither drop takes the sword, so it stays held
		// until the tap on Slot0 places it.
		Get<UIStorageSlot>(S + "Slot1").storage = null;
		Get<UIEquipmentSlot>(E + "Shield").equipment = null;
		Do("tap " + E + "Weapon", "tap " + S + "Slot1", "tap " + E + "Shield");
		Assert.Equal("", Text(S + "Slot1/Label"));
		Assert.Equal("", Text(E + "Shield/Label"));
		Do("tap " + S + "Slot0");
		Assert.Equal(sword, Text(S + "Slot0/Label"));
	}

	[Fact]
	public void EquipItems_UnknownIdWarnedAndSkipped()
	{
		Do("load Inventory");
		// ID 99 only logs a warning, and ID 3 still equips the axe.
		Find("Character").AddComponent<EquipItems>().itemIDs = new[] { 99, 3 };
		Assert.Contains("Warning: Can't resolve the item ID of 99", Do("wait 0.02"));
		Assert.Equal("Axe", Item(E + "Weapon/Label"));
	}
}
