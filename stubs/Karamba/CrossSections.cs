// Stand-in for Karamba3D's Karamba.CrossSections: the section family KarambaLink uses, with
// CroSec_Box deriving from CroSec_I. Dimensions are held in m; the properties (A, I, W in m2, m4,
// m3) are computed from them. Constructors of user sections take cm, as Karamba's do.
using System;
using System.Collections.Generic;
using System.Drawing;
using Karamba.Materials;

namespace Karamba.CrossSections
{
    public abstract class CroSec
    {
        protected CroSec(string family, string name, string country, Color color, FemMaterial material)
        {
            this.family = family;
            this.name = name;
            country_ = country;
            this.color = color;
            this.material = material;
        }

        public string family;
        public string name;
        public string country_;
        public Color color;
        public FemMaterial material;

        /// <summary>The defining dimensions in m, in the order each section type lists them.</summary>
        public abstract List<double?> dims { get; }

        public void setMaterial(FemMaterial material)
        {
            this.material = material;
        }

        public CroSec Clone()
        {
            return (CroSec)MemberwiseClone();
        }
    }

    public abstract class CroSec_Beam : CroSec
    {
        protected CroSec_Beam(string family, string name, string country, Color color, FemMaterial material)
            : base(family, name, country, color, material) { }

        public abstract double A { get; }
        public abstract double Iyy { get; }
        public abstract double Izz { get; }
        public abstract double Wely_y { get; }
        public abstract double Welz_z { get; }
        public abstract double Wply_y { get; }
        public abstract double Wplz_z { get; }
    }

    /// <summary>Solid trapezoid: height along local z, lower and upper widths along local y (cm in).</summary>
    public class CroSec_Trapezoid : CroSec_Beam
    {
        public CroSec_Trapezoid(string family, string name, string country, Color color, FemMaterial material,
            double height, double lf_width, double uf_width)
            : base(family, name, country, color, material)
        {
            _height = height / 100;
            this.lf_width = lf_width / 100;
            this.uf_width = uf_width / 100;
        }

        public double _height;
        public double lf_width;
        public double uf_width;
        public override List<double?> dims => new List<double?> { _height, lf_width, uf_width };
        private double B => Math.Max(lf_width, uf_width);
        public override double A => _height * (lf_width + uf_width) / 2;
        public override double Iyy => Math.Pow(_height, 3) * (lf_width * lf_width + 4 * lf_width * uf_width + uf_width * uf_width) / (36 * (lf_width + uf_width));
        public override double Izz => _height * (lf_width + uf_width) * (lf_width * lf_width + uf_width * uf_width) / 48;
        private double Zc => _height * (lf_width + 2 * uf_width) / (3 * (lf_width + uf_width));
        public override double Wely_y => Iyy / Math.Max(Zc, _height - Zc);
        public override double Welz_z => Izz / (B / 2);
        // plastic moduli of the rectangle of mean width
        public override double Wply_y => A * _height / 4;
        public override double Wplz_z => _height * Math.Pow((lf_width + uf_width) / 2, 2) / 4;
    }

    /// <summary>Doubly symmetric I: upper flange dimensions are taken for both flanges.</summary>
    public class CroSec_I : CroSec_Beam
    {
        public CroSec_I(string family, string name, string country, Color color, FemMaterial material,
            double height, double uf_width, double uf_thick, double w_thick)
            : base(family, name, country, color, material)
        {
            _height = height;
            this.uf_width = uf_width;
            this.uf_thick = uf_thick;
            this.w_thick = w_thick;
        }

        public double _height;
        public double uf_width;
        public double uf_thick;
        public double w_thick;

        /// <summary>height, web thickness, flange width, flange thickness.</summary>
        public override List<double?> dims => new List<double?> { _height, w_thick, uf_width, uf_thick };
        private double Hw => _height - 2 * uf_thick;
        public override double A => 2 * uf_width * uf_thick + Hw * w_thick;
        public override double Iyy => (uf_width * Math.Pow(_height, 3) - (uf_width - w_thick) * Math.Pow(Hw, 3)) / 12;
        public override double Izz => (2 * uf_thick * Math.Pow(uf_width, 3) + Hw * Math.Pow(w_thick, 3)) / 12;
        public override double Wely_y => 2 * Iyy / _height;
        public override double Welz_z => 2 * Izz / uf_width;
        public override double Wply_y => (uf_width * _height * _height - (uf_width - w_thick) * Hw * Hw) / 4;
        public override double Wplz_z => (2 * uf_thick * uf_width * uf_width + Hw * w_thick * w_thick) / 4;
    }

    /// <summary>Box (SHS/RHS) with one wall thickness and sharp corners: height along z, width along y.</summary>
    public class CroSec_Box : CroSec_I
    {
        public CroSec_Box(string family, string name, string country, Color color, FemMaterial material,
            double height, double width, double thick)
            : base(family, name, country, color, material, height, width, thick, thick) { }

        private double Hi => _height - 2 * uf_thick;
        private double Bi => uf_width - 2 * uf_thick;
        public override double A => _height * uf_width - Hi * Bi;
        public override double Iyy => (uf_width * Math.Pow(_height, 3) - Bi * Math.Pow(Hi, 3)) / 12;
        public override double Izz => (_height * Math.Pow(uf_width, 3) - Hi * Math.Pow(Bi, 3)) / 12;
        public override double Wely_y => 2 * Iyy / _height;
        public override double Welz_z => 2 * Izz / uf_width;
        public override double Wply_y => (uf_width * _height * _height - Bi * Hi * Hi) / 4;
        public override double Wplz_z => (_height * uf_width * uf_width - Hi * Bi * Bi) / 4;
    }

    /// <summary>Circular hollow section.</summary>
    public class CroSec_Circle : CroSec_Beam
    {
        public CroSec_Circle(string family, string name, string country, Color color, FemMaterial material,
            double diameter, double thick)
            : base(family, name, country, color, material)
        {
            this.diameter = diameter;
            this.thick = thick;
        }

        public double diameter;
        public double thick;
        public override List<double?> dims => new List<double?> { diameter, thick };
        private double Di => diameter - 2 * thick;
        public override double A => Math.PI / 4 * (diameter * diameter - Di * Di);
        public override double Iyy => Math.PI / 64 * (Math.Pow(diameter, 4) - Math.Pow(Di, 4));
        public override double Izz => Iyy;
        public override double Wely_y => 2 * Iyy / diameter;
        public override double Welz_z => Wely_y;
        public override double Wply_y => (Math.Pow(diameter, 3) - Math.Pow(Di, 3)) / 6;
        public override double Wplz_z => Wply_y;
    }
}
