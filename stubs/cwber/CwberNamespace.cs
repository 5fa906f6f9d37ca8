// Stand-in for the cwber namespace of the cwber assembly, which callers import with `using cwber;`.
// Nothing from it is called; this type only makes the namespace exist in the stand-in.
namespace cwber
{
    internal static class CwberNamespace
    {
    }
}
