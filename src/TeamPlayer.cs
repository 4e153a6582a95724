/// <summary>
/// A footballer in a Team.
/// </summary>
public class TeamPlayer
{
    public string DatabaseID { get; set; }
    public string Name { get; set; }
    public string FullName { get; set; }
    public int Level { get; set; }
    public int Attack { get; set; }
    public int Defence { get; set; }
}
