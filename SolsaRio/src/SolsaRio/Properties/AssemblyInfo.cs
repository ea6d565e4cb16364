using System.Runtime.CompilerServices;

// The panel stand-in (stubs/PPKStandIn) frames its replies with the library's own frame constants and parser.
[assembly: InternalsVisibleTo("PPKStandIn")]
// The tests check the frame rules (stuffing, CRC) on the internal request and response classes.
[assembly: InternalsVisibleTo("SolsaRio.Tests")]
