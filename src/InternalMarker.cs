/// <summary>
/// Empty internal class whose only member is a parameterless constructor doing nothing.
/// </summary>
internal class InternalMarker
{
	public InternalMarker()
	{
	}
}
