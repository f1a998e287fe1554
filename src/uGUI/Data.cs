using System;
using System.Collections.Generic;
using System.Linq;

namespace uGUI
{
	// Kinds of status point (HP 0 to SPD 5 as the game's status index), elements and the reset stone
	public enum POINT
	{
		HP,
		MP,
		STR,
		VIT,
		MND,
		SPD,
		MDEF,
		WATER,
		WIND,
		Reset,
	}

	// A character and the points to add to its status
	public class CharaStatus
	{
		public int ID;
		public int STR;
		public int VIT;
		public int MND;
		public int SPD;
		public int MaxHP;
		public int MaxMP;

		public CharaStatus(int id)
		{
			ID = id;
		}
	}

	// An item or skill of a list
	public class ItemData
	{
		public int ID;
		public string title;
		public string text;
		public int Num;			// number held, or MP of a skill
		public int iconID;

		public ItemData()
		{
		}

		public ItemData(int id, string title, string text, int num, int iconID)
		{
			ID = id;
			this.title = title;
			this.text = text;
			Num = num;
			this.iconID = iconID;
		}
	}

	public class WeaponData
	{
		public int ID;
		public string title;
		public string text;
		public string ATK;
		public int iconID;
		public int[] Params;
		public int[] states;
	}

	public class RebornData
	{
		public int ID;
		public POINT Type;
		public string title;
		public string text;
		public bool Kakin;
		public int PosNum;
		public int Num;
	}

	// One node of a job board: 4 values of scr_hensu, the first its skill (GetSkillData reads it as one), the second its
	// cost; the board's last node may hold fewer.
	public class Node
	{
		short[] data;

		public Node(short[] data)
		{
			this.data = data;
		}

		public int Value
		{
			get { return data[0]; }
		}

		public int Cost
		{
			get { return data.Length > 1 ? data[1] : 0; }
		}
	}

	// A job board
	public class Board
	{
		List<Node> nodes;

		public void Init(IEnumerable<Node> nodes)
		{
			this.nodes = nodes.ToList();
		}

		public int Cost;		// the board's total: what its nodes cost

		public void SetCost()
		{
			Cost = nodes.Sum(n => n.Cost);
		}
	}
}
