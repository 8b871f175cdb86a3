/// <summary>
/// The UI's shared state. CoStarManager has it injected but reads nothing from it.
/// </summary>
public class UIState
{
}
