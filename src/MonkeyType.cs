/// <summary>
/// None is -1; Spider, Chimp and Gorilla are 0, 1, 2.
/// </summary>
public enum MonkeyType
{
	None = -1,
	Spider,
	Chimp,
	Gorilla
}
