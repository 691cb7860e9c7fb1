// Stand-in for the inventory that NGUI's example scripts use: items, databases, equipment, storage and item slots.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield }

    public int id;
    public string name = string.Empty;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public GameObject attachment;
}

public class InvGameItem
{
    public enum Quality { Broken, Cracked, Worn, Used, Plain, Sturdy, Fine, Polished, Superior, Excellent, Rare, Legendary }

    public Quality quality = Quality.Plain;
    public int itemLevel = 1;
    readonly int id;
    readonly InvBaseItem item;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.id = id;
        item = baseItem;
    }

    public InvBaseItem baseItem
    {
        get { return item; }
    }

    public string name
    {
        get { return item == null ? string.Empty : item.name; }
    }
}

public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> databases = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The databases in the level, in the order they woke.</summary>
    public static InvDatabase[] list
    {
        get {
            databases.RemoveAll(db => db == null);
            return databases.ToArray();
        }
    }

    void Awake()
    {
        databases.Add(this);
    }

    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list) {
            foreach (InvBaseItem bi in db.items) {
                if (bi.id == id) {
                    return bi;
                }
            }
        }
        return null;
    }
}

/// <summary>One item a slot; an equipped item's prefab goes to the attachment point of its slot.</summary>
public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    public InvGameItem Equip(InvGameItem item)
    {
        return item == null ? null : Replace(item.baseItem.slot, item);
    }

    /// <summary>Puts the item in the slot and gives back what was there; an item of another slot is given back.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (item != null && item.baseItem.slot != slot) {
            return item;
        }
        InvGameItem previous = GetItem(slot);
        equipped[slot] = item;
        Attach(transform, slot, item == null ? null : item.baseItem.attachment);
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return equipped.TryGetValue(slot, out item) ? item : null;
    }

    // The attachment points are the game's scripts (InvAttachmentPoint), so they are reached by their members' names.
    static void Attach(Transform t, InvBaseItem.Slot slot, GameObject prefab)
    {
        foreach (MonoBehaviour point in t.gameObject.GetComponents<MonoBehaviour>()) {
            FieldInfo slotField = point.GetType().GetField("slot");
            MethodInfo attach = point.GetType().GetMethod("Attach");
            if (slotField != null && attach != null && slot.Equals(slotField.GetValue(point))) {
                attach.Invoke(point, new object[] { prefab });
            }
        }
        for (int i = 0; i < t.childCount; i++) {
            Attach(t.GetChild(i), slot, prefab);
        }
    }
}

public class UIItemStorage : MonoBehaviour
{
    readonly Dictionary<int, InvGameItem> items = new Dictionary<int, InvGameItem>();

    public InvGameItem GetItem(int slot)
    {
        InvGameItem item;
        return items.TryGetValue(slot, out item) ? item : null;
    }

    public InvGameItem Replace(int slot, InvGameItem item)
    {
        InvGameItem previous = GetItem(slot);
        items[slot] = item;
        return previous;
    }
}

/// <summary>Shows its item's name; a click swaps the item being carried with the slot's.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
    static InvGameItem carried;

    public UILabel label;

    protected abstract InvGameItem observedItem { get; }

    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        carried = Replace(carried);
    }

    void Update()
    {
        if (label != null) {
            InvGameItem item = observedItem;
            label.text = item == null ? string.Empty : item.name;
        }
    }
}
