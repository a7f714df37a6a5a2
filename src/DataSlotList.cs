using System.Collections.Generic;

/// <summary>
/// Per-id counts (collection book, shop items, tutorial steps, materials), each with the key of
/// its row in the server's table. An id that has no slot yet counts 0 and has table key 0.
/// </summary>
public class DataSlotList
{
	public class DataSlot
	{
		public int id;
		public int count;
		public long tableKey;
	}

	public List<DataSlot> list = new List<DataSlot>();

	public int Get(int id)
	{
		DataSlot slot = Find(id);
		return (slot != null) ? slot.count : 0;
	}

	public void Set(int id, int count)
	{
		DataSlot slot = Find(id);
		if (slot == null)
		{
			slot = new DataSlot();
			slot.id = id;
			list.Add(slot);
		}
		slot.count = count;
	}

	/// <summary>
	/// Sets count and server table key of id together (the start fills the lists this way from
	/// the player's server data).
	/// </summary>
	public void Set(int id, int count, long tableKey)
	{
		Set(id, count);
		Find(id).tableKey = tableKey;
	}

	/// <summary>
	/// Adds delta (may be negative) to the count of id.
	/// </summary>
	public void Inc(int id, int delta)
	{
		Set(id, Get(id) + delta);
	}

	public long GetTableKey(int id)
	{
		DataSlot slot = Find(id);
		return (slot != null) ? slot.tableKey : 0;
	}

	private DataSlot Find(int id)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].id == id)
			{
				return list[i];
			}
		}
		return null;
	}
}
