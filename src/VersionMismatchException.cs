/// <summary>
/// An exception carrying only a message, for a version mismatch.
/// </summary>
public class VersionMismatchException : Exception
{
	public VersionMismatchException(string message) : base(message)
	{
	}
}
