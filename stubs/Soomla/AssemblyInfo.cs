// The store stand-in's market answers unpaid; only the tests (this assembly's friend) can change that.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
