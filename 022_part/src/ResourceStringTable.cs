/// <summary>
///     The part's numbered string table. Its texts are hidden: a lookup gives back a token of its own
///     number (<c>"#21893"</c>) and decodes nothing.
/// </summary>
internal static class ResourceStringTable
{
    /// <summary>
    ///     Looks up the string with the given number.
    /// </summary>
    /// <param name="id">The number of the string.</param>
    /// <returns>The token of the number, <c>"#"</c> followed by it.</returns>
    public static string Lookup(int id) => "#" + id;
}
