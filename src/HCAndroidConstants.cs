/// <summary>
/// Keeps string identifiers for mobile game-service achievements and the top-scores leaderboard,
/// plus the app package name. As compile-time constants, they let callers refer to each id by field
/// rather than by repeating the literal.
/// </summary>
public static class HCAndroidConstants
{
	/// <summary>
	/// Being const, these values are copied into each calling assembly at compile time, so changing
	/// one means rebuilding those assemblies.
	/// </summary>
	public const string achievement_the_iceman = "ACHIEVEMENT_ID_THE_ICEMAN";
	public const string achievement_bollywood_star = "ACHIEVEMENT_ID_BOLLYWOOD_STAR";
	public const string achievement_retro_head = "ACHIEVEMENT_ID_RETRO_HEAD";
	public const string achievement_california_completed = "ACHIEVEMENT_ID_CALIFORNIA_COMPLETED";
	/// <summary>
	/// The only entry that is neither an achievement nor a leaderboard id, placed among them with
	/// no grouping.
	/// </summary>
	public const string package_name = "com.branevia.horizonchase";
	public const string achievement_greece_completed = "ACHIEVEMENT_ID_GREECE_COMPLETED";
	public const string achievement_driver_from_ipanema = "ACHIEVEMENT_ID_DRIVER_FROM_IPANEMA";
	public const string achievement_south_africa_completed = "ACHIEVEMENT_ID_SOUTH_AFRICA_COMPLETED";
	public const string achievement_iceland_completed = "ACHIEVEMENT_ID_ICELAND_COMPLETED";
	/// <summary>
	/// The single leaderboard id here; every other game-service constant is an achievement.
	/// </summary>
	public const string leaderboard_top_scores = "LEADERBOARD_ID_TOP_SCORES";
	public const string achievement_brazil_completed = "ACHIEVEMENT_ID_BRAZIL_COMPLETED";
	public const string achievement_sheikh_it_off = "ACHIEVEMENT_ID_SHEIKH_IT_OFF";
	public const string achievement_chile_completed = "ACHIEVEMENT_ID_CHILE_COMPLETED";
	public const string achievement_carmnre_taster = "ACHIEVEMENT_ID_CARMNRE_TASTER";
	public const string achievement_great_scott = "ACHIEVEMENT_ID_GREAT_SCOTT";
	public const string achievement_barrys_legacy = "ACHIEVEMENT_ID_BARRYS_LEGACY";
	public const string achievement_god_of_roads = "ACHIEVEMENT_ID_GOD_OF_ROADS";
	public const string achievement_united_arab_emirates_completed = "ACHIEVEMENT_ID_UNITED_ARAB_EMIRATES_COMPLETED";
	public const string achievement_pathfinder = "ACHIEVEMENT_ID_PATHFINDER";
	public const string achievement_california_dreamer = "ACHIEVEMENT_ID_CALIFORNIA_DREAMER";
	public const string achievement_india_completed = "ACHIEVEMENT_ID_INDIA_COMPLETED";
}
