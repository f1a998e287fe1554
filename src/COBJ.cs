// 3D object slots of GSYS.cobj_data_obj
public static class COBJ
{
	public enum IDX
	{
		CHR_BACKMAGIC_ICON = 131,		// + character
		CHR_MONSTER_MAGIC_ICON = 139,	// + monster
	}
}
