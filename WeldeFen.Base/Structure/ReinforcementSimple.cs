/*
 * A reinforcing bar described by its diameter and a 2D location.
 */
using System;

namespace WeldeFen.Base.Structure
{
    public class ReinforcementSimple
    {
        public double Diameter { get; set; }
        /// <summary>
        /// Circle area πd²/4, so a 0.02 diameter gives about 3.14e-4.
        /// </summary>
        public double Area => Diameter * Diameter * Math.PI / 4;

        public Rhino.Geometry.Point2d Location { get; set; }


        public override string ToString()
        {
            return $"Diam:{Diameter}m, Loc:X:{Math.Round(Location.X,3)},Y:{Math.Round(Location.Y, 3)}";
        }
    }
}
