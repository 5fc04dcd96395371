/// <summary>
/// Holds a version string in a public static field that any code can read or overwrite.
/// </summary>
public static class SvnVersion
{
    public static string Version = "123456";
}
