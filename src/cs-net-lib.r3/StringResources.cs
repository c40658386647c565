/// <summary>
/// The strings of the library.
/// </summary>
internal static class StringResources
{
    public static string GetString(int id)
    {
        // An unknown id gives an empty string, never null.
        switch (id)
        {
            case 16054:
                return "[^0-9";
            case 16051:
                return "]";
            default:
                return string.Empty;
        }
    }
}
