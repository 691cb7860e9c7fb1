using UnityEngine;

/// <summary>
/// Script that makes it easy to create item slots. Simply create a sprite with a box collider,
/// and attach this script to it, then drag and drop items onto it.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// The equipment that will be observing items.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Which slot will the item be pulled from?
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item in the specified slot of the linked equipment.
	/// </summary>

	protected override InvGameItem observedItem
	{
		// With no equipment linked, the slot shows no item.
		get { return equipment != null ? equipment.GetItem(slot) : null; }
	}

	/// <summary>
	/// Retrieve the item from the slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment linked, the same item is returned, so it is handed back instead of
		// being stored.
		return equipment != null ? equipment.Replace(slot, item) : item;
	}
}
