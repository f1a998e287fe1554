using System;
using UnityEngine;

// Particle effects: on touch (Glb.Wk.touch_particle) and the battle effects of the "Particle2" object
public class ParticleScript2 : MonoBehaviour
{
	// mode 1: touch began, 0: touching
	public void make_particle(int x, int y, int mode)
	{
		throw new NotImplementedException();
	}

	public void make_particle2(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec,
		Vector3 tag, Vector3 tag2, Vector3 pos, float vol, string par_name, int mode, bool mo_flg)
	{
		throw new NotImplementedException();
	}
}
