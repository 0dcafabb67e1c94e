/// <summary>
/// Game-wide values, kept in statics so they last across scene loads.
/// </summary>
public class Parameters {
	/// <summary>
	/// The level's values start at level 1's, since free roam (level 21) leaves them as they are.
	/// </summary>
	public static class Variables {
		public static bool Sound = true;
		public static bool IsReady;
		public static bool isGameSlow;
		public static int collision;
		public static int TotalCollision = 10;
		public static int PlayerHealth;
		public static int HealthDamage = 1;
		public static int waterlevel;
		public static int heatlevel;
		public static int watertankcapacity = 600;
		public static int coins;
	}

	public static class Constants {
		public static float TimeLimit = 100;
	}
}
