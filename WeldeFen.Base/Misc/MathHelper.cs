/*
 * Straight-line interpolation: xMin 0, xMax 10, yMin 100, yMax 200 and x 2.5 give 125, and x
 * outside the range extrapolates.
 */
namespace WeldeFen.Base.Misc
{
    public static class MathHelper
    {
        public static double LinearInterpolate(double xMin, double xMax, double yMin, double yMax, double x)
        {
            return yMin + (x - xMin) / (xMax - xMin) * (yMax - yMin);
        }
    }
}
