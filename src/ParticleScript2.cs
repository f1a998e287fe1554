using System;
using UnityEngine;

// Particle effects: on touch (Glb.Wk.touch_particle) and the battle effects of the "Particle2" object.
// Plain: the requests are kept as state (the touch point, the effects asked for); nothing is drawn.
public class ParticleScript2 : MonoBehaviour
{
	public int touch_x = -1, touch_y = -1;		// last touch point
	public int touch_cnt;						// touch particles asked for since the touch began
	public string efe_name;						// last effect asked for (with its par_name when given)
	public int efe_cnt;							// effects asked for

	// mode 1: touch began, 0: touching
	public void make_particle(int x, int y, int mode)
	{
		if (mode == 1)
			touch_cnt = 0;
		touch_x = x;
		touch_y = y;
		touch_cnt++;
	}

	public void make_particle2(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec,
		Vector3 tag, Vector3 tag2, Vector3 pos, float vol, string par_name, int mode, bool mo_flg)
	{
		efe_name = string.IsNullOrEmpty(par_name) ? name : name + "/" + par_name;
		efe_cnt++;
	}
}
