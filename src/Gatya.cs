namespace Gatya
{
	// One result of a gacha run
	public class Item
	{
		public int Rarity;		// icon 383 + Rarity
		public int ItemID;
		public string text;

		public Item(int rarity, int itemID)
		{
			Rarity = rarity;
			ItemID = itemID;
		}
	}

	// Creates the gacha animation object, centred on (x, y) at depth z; it draws nothing itself.
	public static class Object
	{
		public static GatyaObject Init(int x, int y, int z)
		{
			return new GatyaObject();
		}
	}
}
