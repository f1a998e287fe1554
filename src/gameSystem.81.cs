// gameSystem methods that the code calls and no file defined: text drawing.
using System;

public partial class gameSystem
{
	private void _code_drawString(GameLib app, string a1, int a2, int a3, int a4, int a5, int a6, int a7, int a8, int token, int a10)
	{
		throw new NotImplementedException();
	}

	private void _code_drawString2(GameLib app, string a1, int a2, int a3, int color, int a5, int a6)
	{
		throw new NotImplementedException();
	}

	private void cptDraw_clr(GameLib app, bool bup_not_clr)
	{
		throw new NotImplementedException();
	}

	private void drawString_sub(GameLib app, string str, int x, int y, int mode)
	{
		throw new NotImplementedException();
	}

	private void drawString_sub(GameLib app, string str, int x, int y, int mode, int size)
	{
		throw new NotImplementedException();
	}
}
