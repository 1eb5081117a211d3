using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Seldavio.Tests")]
