/// <summary>
/// Stand-in for the table of hidden strings the code reads by number. It exists only so its
/// callers compile: it decodes nothing and gives empty text for every id.
/// </summary>
internal static class StringTable
{
    public static string aaa(int id)
    {
        return string.Empty;
    }
}
