/*
 * Gives an object both a settable integer Number and a settable Guid.
 */
using System;

namespace WeldeFen.Base.General
{
    public interface INumbered
    {
        int Number { get; set; }
        Guid Guid { get; set; }
    }
}
