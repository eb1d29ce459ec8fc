using UnityEngine;
using System.IO;

/// <summary>
/// Keeps the globals and the sound, quality and full screen options in a file, which
/// Data.GetGlobals reads back on the next start.
/// </summary>
public class UserData
{
	public static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "UserData.json"); }
	}

	public static void Save()
	{
		GameData.CopyFromGameDataToGlobals();
		
		Data.globals["Music"].b = Data.music;
		Data.globals["SFX"].b = Data.sfx;
		Data.globals["HighDetails"].b = Data.highDetails;
		Data.globals["FullScreen"].b = Screen.fullScreen;
		
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, new DicEntry(Data.globals).ToJson());
	}
}
