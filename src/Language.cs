/// <summary>
/// Three values, EN being 0, RU 1 and DE 2 underneath.
/// </summary>
public enum Language
{
	EN,
	RU,
	DE,
}
