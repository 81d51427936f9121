/// <summary>
/// Three placements, top, bottom or center, with default values zero to two.
/// </summary>
public enum GPGToastPlacement
{
	Top,
	Bottom,
	Center
}
