// Plain stand-in for the data structs and enums of RFEM 5's COM interface (Dlubal.RFEM5), which
// can't be had here: only the fields and values WeldeFen.RFEMLink reads or writes. Public fields,
// so nested fields can be assigned as the link does. Names that the link spells in two ways name
// the same value.
namespace Dlubal.RFEM5
{
    public enum ItemAt { AtNo, AtIndex }
    public enum OrientationType { Z_UP_OR_VERTICAL }
    public enum CoordinateSystemType { Cartesian }
    public enum NodeType { Standard }
    public enum RotationType { Angle }
    public enum MemberType { BeamType, E_TYPE_RIGID }
    public enum SurfaceThicknessType { ConstantThicknessType, E_TYPE_CONSTANT = ConstantThicknessType }
    public enum LoadingType
    {
        LoadCaseType, LoadCombinationType, ResultCombinationType,
        E_TYPE_LOAD_CASE = LoadCaseType, E_TYPE_LOAD_COMBINATION = LoadCombinationType, E_TYPE_RESULT_COMBINATION = ResultCombinationType
    }
    public enum ActionCategoryType { }
    public enum CombinationCriterionType { }
    public enum AnalysisMethodType { GeometricallyLinearStatic }
    public enum LoadDistributionType { UniformType }
    public enum LoadDirectionType
    {
        LocalXType, LocalYType, LocalZType, GlobalXComponentType, GlobalYComponentType, GlobalZComponentType,
        ProjectedXType, ProjectedYType, ProjectedZType
    }
    public enum DesignSituationType
    {
        UnknownDesignSituation,
        DesignSituationManual, DesignSituationSlsSielf, DesignSituationSlsRare, DesignSituationSlsQuasiPermanent,
        STR_B_EN, STR_C_EN, STR_B_Y_EN, STR_C_Y_EN, STR_B_AS, STR_C_AS, STR_B_AS_NA, STR_C_AS_NA, STR_B_Y_AS, STR_C_Y_AS,
        STR_B_ASIL, STR_C_ASIL, STR_B_Y_ASIL, STR_C_Y_ASIL, STR_B_AIJ, STR_C_AIJ, STR_B_AIJ_NA, STR_C_AIJ_NA, STR_B_Y_AIJ, STR_C_Y_AIJ,
        STR_B_ADR, STR_C_ADR, STR_B_Y_ADR, STR_C_Y_ADR, STR_BIZ_AS, STR_CIZ_AS, STR_BIZ_AIJ, STR_CIZ_AIJ, STR_BIZ_AS_NA, STR_CIZ_AS_NA,
        STR_BIZ_AIJ_NA, STR_B_Y_SA, STR_C_Y_SA, STR_B_Y_SA_NA, STR_C_Y_SA_NA,
        SLS_CH_CE, SLS_FR_CE, SLS_QP_CE, NBC_DIN, SLS_DIN, RCC_EN,
        SLS_EN, SLS_Y_EN, SLS_AS, SLS_Y_AS, SLS_AS_NA, SLS_Y_AS_NA, SLS_AIJ, SLS_Y_AIJ, SLS_AIJ_NA, SLS_Y_AIJ_NA
    }

    public struct Point3D { public double X; public double Y; public double Z; }
    public struct Rotation { public RotationType Type; public double Angle; }
    public struct SurfaceThickness { public SurfaceThicknessType Type; public double Constant; }
    public struct Loading { public int No; public LoadingType Type; }

    public struct Node
    {
        public int No; public string Comment; public double X; public double Y; public double Z;
        public CoordinateSystemType CS; public bool IsGenerated; public NodeType Type;
    }
    public struct Line { public int No; public string Comment; public string NodeList; }
    public struct Material { public int No; public string Comment; public string Description; }
    public struct CrossSection { public int No; public string Comment; public string Description; public int MaterialNo; }
    public struct Member
    {
        public int No; public string Comment; public MemberType Type; public int LineNo;
        public int StartCrossSectionNo; public Rotation Rotation;
    }
    public struct MemberEffectiveLengths { public double FactorY; public double FactorZ; }
    public struct Surface
    {
        public int No; public string Comment; public string BoundaryLineList; public int MaterialNo; public SurfaceThickness Thickness;
    }
    public struct NodalSupport
    {
        public int No; public string Comment; public string NodeList;
        public double SupportConstantX; public double SupportConstantY; public double SupportConstantZ;
        public double RestraintConstantX; public double RestraintConstantY; public double RestraintConstantZ;
    }

    public struct LoadCase
    {
        public Loading Loading; public string Description; public string Comment; public bool SelfWeight;
        public Point3D SelfWeightFactor; public ActionCategoryType ActionCategory;
    }
    public struct LoadCombination
    {
        public Loading Loading; public string Description; public string Comment; public DesignSituationType DesignSituation;
    }
    public struct ResultCombination { public Loading Loading; public string Description; }
    public struct CombinationLoading { public Loading Loading; public double Factor; public CombinationCriterionType Criterion; }
    public struct AnalysisParameters { public AnalysisMethodType Method; }
    public struct MemberLoad
    {
        public int No; public string ObjectList; public LoadDistributionType Distribution; public LoadDirectionType Direction;
        public double Magnitude1;
    }
    public struct MemberForces { public double Location; public Point3D Forces; public Point3D Moments; }
}
