/*
 * Bag definitions, looked up by id; null if the id is unknown.
 */
using System.Collections.Generic;

public class PackData
{
	public List<BagItem> bags = new List<BagItem>();

	public BagItem GetBagItem(string bagId)
	{
		return bags.Find(b => b.id == bagId);
	}
}
