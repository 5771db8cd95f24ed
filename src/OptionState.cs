/// <summary>
/// Option categories; None is 0 and the default, Language is 4.
/// </summary>
public enum OptionState
{
	None,
	Game,
	Graphic,
	Sound,
	Language
}
