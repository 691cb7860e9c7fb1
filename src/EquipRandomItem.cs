using UnityEngine;

/// <summary>
/// Very basic example showing how easy it is to equip items and store them.
/// You can also check out inventory saving and loading using 'BinaryReader'
/// and 'BinaryWriter' capabilities of NGUI.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first registered database is used.
		var database = InvDatabase.list[0];
		var items = database.items;
		// This returns early so an empty list never reaches Random.Range(0, 0) and an index into
		// nothing.
		if (items.Count == 0) return;

		int maxQuality = 12;

		// Pick a random item
		int id = Random.Range(0, items.Count);
		InvBaseItem bi = items[id];

		// Create a new item instance
		InvGameItem item = new InvGameItem(id, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// Equip this item
		equipment.Equip(item);
	}
}
