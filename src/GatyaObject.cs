using System.Collections.Generic;

// Gacha animation and its result list (made by Gatya.Object.Init). Nothing is shown, so the animation is over as soon
// as it starts; the results are laid out 6 a row, 96 apart, under the centre given.
public class GatyaObject
{
	const int COLS = 6;
	const int CELL = 96;

	public int key;					// 1: skip input is not read on this frame
	public bool endAnimation;		// true: the animation is over
	public bool endFlag;			// false: EndAnimation has still to be called
	List<Gatya.Item> list = new List<Gatya.Item>();
	int sel;

	// selected result; a step past either end of the list wraps round
	public int select
	{
		get { return sel; }
		set { sel = list.Count == 0 ? 0 : (value % list.Count + list.Count) % list.Count; }
	}

	public void SetItemList(Gatya.Item item)
	{
		list.Add(item);
	}

	public List<Gatya.Item> GetList()
	{
		return list;
	}

	public void StartAnimation()
	{
		key = 1;
		endAnimation = true;
		endFlag = false;
	}

	public void EndAnimation()
	{
		endAnimation = true;
		endFlag = true;
	}

	// A row up or down, staying in the list.
	public void MoveUp()
	{
		if (sel - COLS >= 0)
			sel -= COLS;
	}

	public void MoveDown()
	{
		if (sel + COLS < list.Count)
			sel += COLS;
	}

	public int GetResultPosX(int idx, int x)
	{
		return x - COLS * CELL / 2 + idx % COLS * CELL;
	}

	public int GetResultPosY(int idx, int y)
	{
		return y + 6 + idx / COLS * (CELL + 4);
	}

	public void Destroy()
	{
		list.Clear();
		sel = 0;
		endAnimation = endFlag = false;
	}
}
