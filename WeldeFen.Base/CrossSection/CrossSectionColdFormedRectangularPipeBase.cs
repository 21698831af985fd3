using System;

namespace WeldeFen.Base.CrossSection;

public abstract class CrossSectionColdFormedRectangularPipeBase : CrossSectionBase
{
    private double _thickness;
    public double Thickness
    {
        get => _thickness;
        set
        {
            _thickness = value;
            SetRoundingRadius();
        }
    }
    public double InnerCornerRadius { get; private set; }

    /// <summary>
    /// Second moment about the axis parallel to side b, with h the side across it: the outer
    /// rectangle less the inner one, less the corner spandrels outside the rounded corners.
    /// </summary>
    protected double SecondMoment(double h, double b)
    {
        double t = Thickness, ro = InnerCornerRadius + t, ri = InnerCornerRadius;
        return (b * Math.Pow(h, 3) - (b - 2 * t) * Math.Pow(h - 2 * t, 3)) / 12
            - 4 * Spandrel(ro, h / 2) + 4 * Spandrel(ri, h / 2 - t);
    }

    /// <summary>
    /// Second moment of the area between a corner of radius r and its square, about an axis at
    /// distance e from the corner's outer edge.
    /// </summary>
    private static double Spandrel(double r, double e)
    {
        double area = (1 - Math.PI / 4) * r * r;
        double c = (10 - 3 * Math.PI) / (12 - 3 * Math.PI) * r;
        double qc = r - 4 * r / (3 * Math.PI);
        double iEdge = Math.Pow(r, 4) / 3 - (Math.PI * Math.Pow(r, 4) / 16 - Math.PI * r * r / 4 * Math.Pow(4 * r / (3 * Math.PI), 2) + Math.PI * r * r / 4 * qc * qc);
        return iEdge - area * c * c + area * Math.Pow(e - c, 2);
    }

    /// <summary>
    /// Torsion constant of the closed section (EN 10219-2): t³·p/3 + 2·K·Ah with the midline
    /// perimeter p, the enclosed area Ah and K = 2·t·Ah/p.
    /// </summary>
    protected double TorsionConstant(double h, double b)
    {
        double t = Thickness, rm = InnerCornerRadius + t / 2;
        double p = 2 * (b - t + h - t) - 2 * rm * (4 - Math.PI);
        double ah = (b - t) * (h - t) - rm * rm * (4 - Math.PI);
        return Math.Pow(t, 3) * p / 3 + 2 * (2 * t * ah / p) * ah;
    }

    /// <summary>
    /// The radius depends on thickness in metres. Example: t = 8 mm is at most 10 mm, so the radius
    /// is 12 mm.
    /// </summary>
    private void SetRoundingRadius()
    {
        // The limits are inclusive, so 6 mm and 10 mm fall into the lower band.
        if (Thickness <= 6 * 0.001)
        {
            InnerCornerRadius = 1.0 * Thickness;
        }
        else if (Thickness <= 10 * 0.001)
        {
            InnerCornerRadius = 1.5 * Thickness;
        }
        else
        {
            InnerCornerRadius = 2.0 * Thickness;
        }
    }
}
