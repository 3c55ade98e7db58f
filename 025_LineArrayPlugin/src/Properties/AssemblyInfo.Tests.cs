// The tests (tests/Tests.csproj) reach the program's internal classes, as the program joins them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
// The tests' stand-ins for the program's internal interfaces are made by Castle's proxy generator.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DynamicProxyGenAssembly2")]
