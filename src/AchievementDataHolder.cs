/*
 * Maps game events to platform achievements. A cup is known by the part of its id after the first
 * '_' (e.g. "01_california" -> "california"); each cup has a "completed" achievement and may have a
 * themed one for completing it 100%. GetAchievementId gives the Android achievement id
 * (HCAndroidConstants) of an achievement type.
 */
using System.Collections.Generic;

public static class AchievementDataHolder
{
	/// <summary>
	/// None is what the cup lookups return for an id with no mapping, and it has no Android id, so
	/// GetAchievementId gives null for it.
	/// </summary>
	public enum AchievementType
	{
		None,
		OSTUnlocked,
		ExplorerUnlocked,
		RetroUnlocked,
		CaliforniaCompleted,
		GreeceCompleted,
		SouthAfricaCompleted,
		IcelandCompleted,
		BrazilCompleted,
		ChileCompleted,
		UnitedArabEmiratesCompleted,
		IndiaCompleted,
		CaliforniaDreamer,
		GodOfRoads,
		TheIceman,
		DriverFromIpanema,
		CarmenereTaster,
		SheikhItOff,
		BollywoodStar
	}

	private static readonly Dictionary<string, AchievementType> m_cupCompleted = new Dictionary<string, AchievementType>
	{
		{ "california", AchievementType.CaliforniaCompleted },
		{ "greece", AchievementType.GreeceCompleted },
		{ "south_africa", AchievementType.SouthAfricaCompleted },
		{ "iceland", AchievementType.IcelandCompleted },
		{ "brazil", AchievementType.BrazilCompleted },
		{ "chile", AchievementType.ChileCompleted },
		{ "united_arab_emirates", AchievementType.UnitedArabEmiratesCompleted },
		{ "india", AchievementType.IndiaCompleted }
	};

	/// <summary>
	/// Has no "south_africa" entry, so GetCup100Achievement returns None for that cup even though
	/// it has a completed achievement.
	/// </summary>
	private static readonly Dictionary<string, AchievementType> m_cup100 = new Dictionary<string, AchievementType>
	{
		{ "california", AchievementType.CaliforniaDreamer },
		{ "greece", AchievementType.GodOfRoads },
		{ "iceland", AchievementType.TheIceman },
		{ "brazil", AchievementType.DriverFromIpanema },
		{ "chile", AchievementType.CarmenereTaster },
		{ "united_arab_emirates", AchievementType.SheikhItOff },
		{ "india", AchievementType.BollywoodStar }
	};

	/// <summary>
	/// Holds every type except None, so a null from GetAchievementId means the type was None.
	/// </summary>
	private static readonly Dictionary<AchievementType, string> m_androidIds = new Dictionary<AchievementType, string>
	{
		{ AchievementType.OSTUnlocked, HCAndroidConstants.achievement_barrys_legacy },
		{ AchievementType.ExplorerUnlocked, HCAndroidConstants.achievement_pathfinder },
		{ AchievementType.RetroUnlocked, HCAndroidConstants.achievement_retro_head },
		{ AchievementType.CaliforniaCompleted, HCAndroidConstants.achievement_california_completed },
		{ AchievementType.GreeceCompleted, HCAndroidConstants.achievement_greece_completed },
		{ AchievementType.SouthAfricaCompleted, HCAndroidConstants.achievement_south_africa_completed },
		{ AchievementType.IcelandCompleted, HCAndroidConstants.achievement_iceland_completed },
		{ AchievementType.BrazilCompleted, HCAndroidConstants.achievement_brazil_completed },
		{ AchievementType.ChileCompleted, HCAndroidConstants.achievement_chile_completed },
		{ AchievementType.UnitedArabEmiratesCompleted, HCAndroidConstants.achievement_united_arab_emirates_completed },
		{ AchievementType.IndiaCompleted, HCAndroidConstants.achievement_india_completed },
		{ AchievementType.CaliforniaDreamer, HCAndroidConstants.achievement_california_dreamer },
		{ AchievementType.GodOfRoads, HCAndroidConstants.achievement_god_of_roads },
		{ AchievementType.TheIceman, HCAndroidConstants.achievement_the_iceman },
		{ AchievementType.DriverFromIpanema, HCAndroidConstants.achievement_driver_from_ipanema },
		{ AchievementType.CarmenereTaster, HCAndroidConstants.achievement_carmnre_taster },
		{ AchievementType.SheikhItOff, HCAndroidConstants.achievement_sheikh_it_off },
		{ AchievementType.BollywoodStar, HCAndroidConstants.achievement_bollywood_star }
	};

	/// <summary>
	/// For example, "03_greece" gives GreeceCompleted and "09_mars" gives None; the id is parsed by
	/// Find.
	/// </summary>
	public static AchievementType GetCupCompletedAchievement(string p_cupId)
	{
		return Find(m_cupCompleted, p_cupId);
	}

	/// <summary>
	/// Same parsing as GetCupCompletedAchievement, but looks in the themed table, so "03_greece"
	/// gives GodOfRoads.
	/// </summary>
	public static AchievementType GetCup100Achievement(string p_cupId)
	{
		return Find(m_cup100, p_cupId);
	}

	public static string GetAchievementId(AchievementType p_type)
	{
		string id;
		// TryGetValue avoids the KeyNotFoundException an indexer would throw for a missing type;
		// callers must check for null.
		return m_androidIds.TryGetValue(p_type, out id) ? id : null;
	}

	private static AchievementType Find(Dictionary<string, AchievementType> p_map, string p_cupId)
	{
		// Only the first '_' is cut, so "05_south_africa" gives "south_africa". With no '_',
		// IndexOf returns -1 and the +1 makes the start 0, so "india" is looked up whole. A null
		// p_cupId throws here.
		string region = p_cupId.Substring(p_cupId.IndexOf('_') + 1);

		AchievementType type;
		// The dictionaries use the default string comparer, which is case-sensitive, so
		// "01_California" finds nothing and returns None.
		return p_map.TryGetValue(region, out type) ? type : AchievementType.None;
	}
}
