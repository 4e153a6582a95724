/// <summary>
/// A plain bag record holding an id, a name and a reveal value, with no behaviour.
/// </summary>
public class BagItem
{
	public string id;
	public string Name;
	public string BagReveal;
}
