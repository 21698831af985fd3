/*
 * A settable Guid Id; Surface writes its material and reference lines to Json by these ids.
 */
using System;

namespace WeldeFen.Base.General
{
    public interface IUnique
    {
        Guid Id { get; set; }
    }
}
