/// <summary>
/// Contract for level data that can render itself as a string.
/// </summary>
public interface LevelInfo
{
	string GetAsString();
}
