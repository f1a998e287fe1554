// Prefab names
public static class PrefabData
{
	public const string uGUIMenu = "uGUIMenu";
}
