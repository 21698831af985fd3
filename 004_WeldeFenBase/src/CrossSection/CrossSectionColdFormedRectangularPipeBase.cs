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
