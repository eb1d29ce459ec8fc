/// <summary>
/// An asset bundle that the scene needs.
/// </summary>
public class BundleEntry
{
	public string bundle;
	public string name;
	
	public BundleEntry(string aBundle, string aName)
	{
		bundle = aBundle;
		name = aName;
	}
}
