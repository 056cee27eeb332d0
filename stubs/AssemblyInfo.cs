// Stand-in plumbing: the start program and the tests drive the engine stand-in through its internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Tests")]
