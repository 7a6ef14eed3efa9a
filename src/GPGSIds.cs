/// <summary>
/// Holds fixed string identifiers as compile-time constants, named with an achievement_ or
/// leaderboard_ prefix, so callers refer to each entry by name instead of repeating its literal.
/// Because they are const, C# copies each value into the code that uses it when that code is
/// compiled, so any code built against an old value keeps it until rebuilt.
/// </summary>
public static class GPGSIds
{
	public const string achievement_sea_side = "<ACHIEVEMENT_SEA_SIDE_ID>";

	public const string achievement_you_win = "<ACHIEVEMENT_YOU_WIN_ID>";

	public const string achievement_mossy_village = "<ACHIEVEMENT_MOSSY_VILLAGE_ID>";

	public const string achievement_nightlife = "<ACHIEVEMENT_NIGHTLIFE_ID>";

	public const string achievement_the_town = "<ACHIEVEMENT_THE_TOWN_ID>";

	public const string achievement_city_d = "<ACHIEVEMENT_CITY_D_ID>";

	public const string achievement_steam_locomotive_unlocked = "<ACHIEVEMENT_STEAM_LOCOMOTIVE_UNLOCKED_ID>";

	public const string achievement_city_life = "<ACHIEVEMENT_CITY_LIFE_ID>";

	public const string achievement_mines_by_the_coast = "<ACHIEVEMENT_MINES_BY_THE_COAST_ID>";

	/// <summary>
	/// Leaderboard and achievement entries are interleaved; the declaration order carries no
	/// meaning, and only the prefix tells the two kinds apart.
	/// </summary>
	public const string leaderboard_highspeed_drifter = "<LEADERBOARD_HIGHSPEED_DRIFTER_ID>";

	public const string leaderboard_steam_locomotive = "<LEADERBOARD_STEAM_LOCOMOTIVE_ID>";

	public const string achievement_east_coast = "<ACHIEVEMENT_EAST_COAST_ID>";

	public const string leaderboard_double_handcart = "<LEADERBOARD_DOUBLE_HANDCART_ID>";

	public const string achievement_green_village = "<ACHIEVEMENT_GREEN_VILLAGE_ID>";

	public const string achievement_highspeed_drifter_unlocked = "<ACHIEVEMENT_HIGHSPEED_DRIFTER_UNLOCKED_ID>";
}
