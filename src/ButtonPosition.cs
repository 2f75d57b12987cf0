/// <summary>
/// Four values with default underlying numbers 0 to 3, BottomLeft being 0.
/// </summary>
public enum ButtonPosition
{
	BottomLeft,
	BottomRight,
	TopLeft,
	TopRight,
}
