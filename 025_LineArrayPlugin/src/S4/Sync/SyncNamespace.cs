namespace S4.Sync
{
    // The files that import S4.Sync take nothing from it that is missing; the namespace holds the
    // import checks' contracts when they come (none are called yet).
}
