/// <summary>
/// Three values numbered 0 to 2; default(RocketSkin) and unassigned fields read UsualSkin.
/// </summary>
public enum RocketSkin
{
	UsualSkin,
	CosmicSkin,
	TelekineticSkin,
}
