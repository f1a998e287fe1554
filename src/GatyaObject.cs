using System;
using System.Collections.Generic;

// Gacha animation and its result list (made by Gatya.Object.Init)
public class GatyaObject
{
	public int key;					// 1: skip input is not read on this frame
	public int select;				// selected result
	public bool endAnimation;		// true: the animation is over
	public bool endFlag;			// false: EndAnimation has still to be called
	List<Gatya.Item> list = new List<Gatya.Item>();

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
		throw new NotImplementedException();
	}

	public void EndAnimation()
	{
		throw new NotImplementedException();
	}

	public void MoveUp()
	{
		throw new NotImplementedException();
	}

	public void MoveDown()
	{
		throw new NotImplementedException();
	}

	public int GetResultPosX(int idx, int x)
	{
		throw new NotImplementedException();
	}

	public int GetResultPosY(int idx, int y)
	{
		throw new NotImplementedException();
	}

	public void Destroy()
	{
		throw new NotImplementedException();
	}
}
