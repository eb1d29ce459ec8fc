/// <summary>
/// Holds a player's name, which the constructor sets.
/// </summary>
public class PlayerBaseData
{
	public string name;
	
	public PlayerBaseData(string aName)
	{
		name = aName;
	}
}
