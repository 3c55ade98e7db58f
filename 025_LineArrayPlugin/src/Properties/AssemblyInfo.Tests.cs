// The tests (tests/Tests.csproj) reach the program's internal classes, as the program joins them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
