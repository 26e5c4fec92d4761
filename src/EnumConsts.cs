/// <summary>
/// Menu states and UI event kinds, both numbered from zero in declaration order.
/// </summary>
public enum MenuState
{
	MainMenu, SecondMenu, Options, Credits, Quit
}

public enum OnType
{
	OnClick, OnMouseOver, OnMouseOut, OnEnable, OnDisable
}
