/// <summary>
/// Eight values numbered 0 to 7; an unassigned ScreenType field reads MainMenuScreen.
/// </summary>
public enum ScreenType
{
	MainMenuScreen,
	PlayScreen,
	PlayPausedScreen,
	WorkshopScreen,
	SettingsScreen,
	AboutScreen,
	LevelPacksScreen,
	LevelsScreen,
}
