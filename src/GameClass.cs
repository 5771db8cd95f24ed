/// <summary>
/// Abstract base holding only a public name string.
/// </summary>
public abstract class GameClass {
	public string name;
}
