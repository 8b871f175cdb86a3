/// <summary>
/// An empty state class, bound as a single shared instance.
/// </summary>
public class UIState
{
}
