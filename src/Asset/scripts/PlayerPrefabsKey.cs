/// <summary>
/// String keys under which settings, tutorial flags and the saved game are stored in PlayerPrefs,
/// plus a generated key for each RedBallHelper.TYPE value.
/// </summary>
public static class PlayerPrefabsKey
{
    public const string LANG_TYPE = "LANG_TYPE";
    public const string STORE_SCORE = "STORE_SCORE";
    public const string TUTORIAL_AREA_DESC = "TUTORIAL_AREA_DESC";
    public const string TUTORIAL_BOSS_FAIL = "TUTORIAL_BOSS_FAIL";
    public const string TUTORIAL_MENU_DESC = "TUTORIAL_MENU_DESC";
    public const string TUTORIAL_SPAWN_AREA_FULL = "TUTORIAL_SPAWN_AREA_FULL";
    public const string VOLUME_BGM = "VOLUME_BGM";
    public const string VOLUME_SOUND = "VOLUME_SOUND";
    public const string INGAME_DATA = "INGAME_DATA";

    /// <summary>
    /// Appends the enum value's name, so a member named X yields "REDBALL_X"; each type therefore
    /// gets its own stored entry.
    /// </summary>
    public static string REDBALL(RedBallHelper.TYPE type)
    {
        return "REDBALL_" + type;
    }
}
