/// <summary>
/// Five values numbered 0 to 4; default(Orientation) and unassigned fields read Auto.
/// </summary>
public enum Orientation
{
	Auto,
	Portrait,
	PortraitUpsideDown,
	LandscapeLeft,
	LandscapeRight,
}
