using System;

// Reads the game's named data files
public static class sysFile
{
	// The file's bytes, with its size in size (0 when there is none)
	public static byte[] fread_buff(string name, out int size, bool japan)
	{
		string path = System.IO.Path.Combine(UnityEngine.Application.dataPath, name);
		if (!System.IO.File.Exists(path)) {
			size = 0;
			return null;
		}
		byte[] buff = System.IO.File.ReadAllBytes(path);
		size = buff.Length;
		return buff;
	}
}
