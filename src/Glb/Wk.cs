namespace Glb
{
	// 全体ワーク: the objects and flags that the whole game reaches
	public static class Wk
	{
		public static gameSystem game_system;				// the gameSystem instance
		public static UnityEngine.Camera main_camear;		// the main camera
		public static ParticleScript2 touch_particle;		// particles on touch
		public static int mv_req_flg;						// 1 once a movie is requested
		public static int mv_nexus_flg;						// 0: AspectFill, else Fill
	}
}
