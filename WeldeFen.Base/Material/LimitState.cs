namespace WeldeFen.Base.Material
{
    /// <summary>
    /// Limit state used to select material behaviour.
    /// </summary>
    public enum LimitState
    {
        /// <summary>
        /// Ultimate Limit State [ULS]
        /// </summary>
        ULS,
        /// <summary>
        /// Servicability Limit State[SLS]
        /// </summary>
        SLS
    }
}
