using System.Runtime.CompilerServices;

// The tests reach the internal classes (slots, CTVersion, ...) the way the program itself uses them.
[assembly: InternalsVisibleTo("Security.Tests")]
