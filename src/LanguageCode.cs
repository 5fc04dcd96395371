/// <summary>
/// The languages the strings can be given in.
/// </summary>
public enum LanguageCode
{
    EN,
    FR,
}
