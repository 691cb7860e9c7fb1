using UnityEngine;

/// <summary>
/// Inventory slot specific to inventory storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// The storage that will be observing items.
	/// </summary>

	public UIItemStorage storage;

	/// <summary>
	/// Which slot will the item be pulled from?
	/// </summary>

	public int slot;

	/// <summary>
	/// Item in the specified slot of the linked storage.
	/// </summary>

	protected override InvGameItem observedItem
	{
		// With no storage linked, the slot reads as empty.
		get { return storage != null ? storage.GetItem(slot) : null; }
	}

	/// <summary>
	/// Retrieve the item from the slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no storage linked, the item passed in comes back unchanged.
		return storage != null ? storage.Replace(slot, item) : item;
	}
}
