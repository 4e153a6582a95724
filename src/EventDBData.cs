/*
 * Data shapes for an event prize: a prize lists items, and each item has a string id and a string
 * value.
 */
using System.Collections.Generic;

public class EventDBData
{
	public class PrizeDBData
	{
		public List<PrizeItemDBData> items;
	}

	public class PrizeItemDBData
	{
		public string id;
		public string value;
	}
}
