using System;

// Reads the game's named data files
public static class sysFile
{
	// The file's bytes, with its size in size (0 when there is none)
	public static byte[] fread_buff(string name, out int size, bool japan)
	{
		throw new NotImplementedException();
	}
}
