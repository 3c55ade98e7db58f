// The program keeps state in statics (the theme, the local database, the definitions' caches, the
// settings), which the tests of its parts share: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
