namespace S4.Geometry
{
    // The files that import S4.Geometry take nothing from it that is missing (their geometry types
    // are global or LineArrayPlugin ones); the namespace is declared so that the imports resolve.
}
