using WeldeFen.Base;
using WeldeFen.Base.Material;



namespace WeldeFen.ConcreteColumn.Backend
{
    /// <summary>
    /// Selects which end moment component and slenderness a calculation uses.
    /// </summary>
    public enum MomentAround
    {
        yAxis,  //Moment from force in z-direction around y-axis
        zAxis, //Moment from force in y_direction around z-axis
    }

    public enum MomentDirection
    {
        My,  
        Mz
    }
    public enum ImperfectionDirection
    {
        Y,  
        Z,
        No_imperfection
    }
}
