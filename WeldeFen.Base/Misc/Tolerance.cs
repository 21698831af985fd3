/*
 * Fixed distance within which ModelTranslator treats two points as one node.
 */
namespace WeldeFen.Base.Misc
{
    public static class Tolerance
    {
        public static double LinearTolerance { get; } = 0.001;
    }
}
