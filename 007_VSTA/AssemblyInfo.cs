using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("VstaHost")]
[assembly: InternalsVisibleTo("Tests")]
