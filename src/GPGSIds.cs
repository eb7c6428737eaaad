/// <summary>
/// Gathers string constants that name achievements and leaderboards, so callers refer to a field
/// rather than typing the string by hand. Each value is its field's name in upper case with the
/// prefix GPGS_ID_, so achievement_photo_finish maps to GPGS_ID_ACHIEVEMENT_PHOTO_FINISH. Every
/// leaderboard and most hero achievements come in a pair: one for a track and one for the same
/// track in reverse. Because these are const fields, the compiler copies each value into the code
/// that uses it, so any caller in another assembly must be rebuilt after a value changes.
/// </summary>
public static class GPGSIds
{
	public const string achievement_sunset_valley_reverse_hero = "GPGS_ID_ACHIEVEMENT_SUNSET_VALLEY_REVERSE_HERO";

	public const string leaderboard_sunset_valley_reverse = "GPGS_ID_LEADERBOARD_SUNSET_VALLEY_REVERSE";

	public const string achievement_photo_finish = "GPGS_ID_ACHIEVEMENT_PHOTO_FINISH";

	public const string leaderboard_park_raceway_reverse = "GPGS_ID_LEADERBOARD_PARK_RACEWAY_REVERSE";

	public const string leaderboard_ravine_ridge = "GPGS_ID_LEADERBOARD_RAVINE_RIDGE";

	public const string achievement_new_city_infield_reverse_hero = "GPGS_ID_ACHIEVEMENT_NEW_CITY_INFIELD_REVERSE_HERO";

	public const string achievement_let_battle_commence = "GPGS_ID_ACHIEVEMENT_LET_BATTLE_COMMENCE";

	public const string achievement_clean_race = "GPGS_ID_ACHIEVEMENT_CLEAN_RACE";

	public const string leaderboard_new_city_infield_reverse = "GPGS_ID_LEADERBOARD_NEW_CITY_INFIELD_REVERSE";

	public const string achievement_park_raceway_reverse_hero = "GPGS_ID_ACHIEVEMENT_PARK_RACEWAY_REVERSE_HERO";

	public const string achievement_park_raceway_hero = "GPGS_ID_ACHIEVEMENT_PARK_RACEWAY_HERO";

	public const string leaderboard_sunset_valley = "GPGS_ID_LEADERBOARD_SUNSET_VALLEY";

	public const string achievement_ravine_ridge_reverse_hero = "GPGS_ID_ACHIEVEMENT_RAVINE_RIDGE_REVERSE_HERO";

	public const string achievement_hotlap_hero = "GPGS_ID_ACHIEVEMENT_HOTLAP_HERO";

	public const string achievement_ravine_ridge_hero = "GPGS_ID_ACHIEVEMENT_RAVINE_RIDGE_HERO";

	public const string leaderboard_new_city_infield = "GPGS_ID_LEADERBOARD_NEW_CITY_INFIELD";

	public const string achievement_snake_canyon_hero = "GPGS_ID_ACHIEVEMENT_SNAKE_CANYON_HERO";

	public const string achievement_squeaky_clean = "GPGS_ID_ACHIEVEMENT_SQUEAKY_CLEAN";

	public const string leaderboard_new_city_plaza = "GPGS_ID_LEADERBOARD_NEW_CITY_PLAZA";

	public const string achievement_new_city_infield_hero = "GPGS_ID_ACHIEVEMENT_NEW_CITY_INFIELD_HERO";

	public const string leaderboard_snake_canyon_reverse = "GPGS_ID_LEADERBOARD_SNAKE_CANYON_REVERSE";

	public const string achievement_new_city_plaza_reverse_hero = "GPGS_ID_ACHIEVEMENT_NEW_CITY_PLAZA_REVERSE_HERO";

	public const string achievement_sunset_valley_hero = "GPGS_ID_ACHIEVEMENT_SUNSET_VALLEY_HERO";

	public const string achievement_sunday_driver = "GPGS_ID_ACHIEVEMENT_SUNDAY_DRIVER";

	public const string achievement_championship_contender = "GPGS_ID_ACHIEVEMENT_CHAMPIONSHIP_CONTENDER";

	public const string achievement_snake_canyon_reverse_hero = "GPGS_ID_ACHIEVEMENT_SNAKE_CANYON_REVERSE_HERO";

	public const string leaderboard_snake_canyon = "GPGS_ID_LEADERBOARD_SNAKE_CANYON";

	public const string leaderboard_ravine_ridge_reverse = "GPGS_ID_LEADERBOARD_RAVINE_RIDGE_REVERSE";

	public const string leaderboard_new_city_plaza_reverse = "GPGS_ID_LEADERBOARD_NEW_CITY_PLAZA_REVERSE";

	public const string leaderboard_park_raceway = "GPGS_ID_LEADERBOARD_PARK_RACEWAY";

	public const string achievement_keen_racer = "GPGS_ID_ACHIEVEMENT_KEEN_RACER";

	public const string achievement_new_city_plaza_hero = "GPGS_ID_ACHIEVEMENT_NEW_CITY_PLAZA_HERO";

	public const string achievement_mobile_racer = "GPGS_ID_ACHIEVEMENT_MOBILE_RACER";

	public const string achievement_practice_makes_perfect = "GPGS_ID_ACHIEVEMENT_PRACTICE_MAKES_PERFECT";
}
