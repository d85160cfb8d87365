using System.Runtime.CompilerServices;

// The tests drive the form's own controls and handlers.
[assembly: InternalsVisibleTo("BrireNor.Tests")]
