// Stand-in for the iTween tween library: Hash builds the argument table; MoveTo, ScaleTo and ColorTo set the target at once.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	// Key/value pairs: "x", 10, "time", 0.5f, ...
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// "x", "y": position
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 pos = target.transform.position;
		if (args.Contains("x")) pos.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) pos.y = Convert.ToSingle(args["y"]);
		target.transform.position = pos;
	}

	// "x", "y": local scale
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 sca = target.transform.localScale;
		if (args.Contains("x")) sca.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) sca.y = Convert.ToSingle(args["y"]);
		target.transform.localScale = sca;
	}

	// "color": colour of the object's GUITexture
	public static void ColorTo(GameObject target, Hashtable args)
	{
		GUITexture tex = target.GetComponent<GUITexture>();
		if (tex != null && args.Contains("color")) tex.color = (Color)args["color"];
	}
}
