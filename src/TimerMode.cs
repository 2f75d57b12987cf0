/// <summary>
/// Three values numbered 0 to 2; an unassigned TimerMode field reads OnReplays.
/// </summary>
public enum TimerMode
{
	OnReplays,
	Always,
	Never,
}
