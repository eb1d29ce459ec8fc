/// <summary>
/// The scene's scripts that others reach without looking them up.
/// </summary>
public class Scripts
{
	public static AudioManager audioManager;
	public static InterfaceScript interfaceScript;
	public static LevelScript levelScript;
	public static MenuScript menuScript;
	public static InputManager inputManager;
}
