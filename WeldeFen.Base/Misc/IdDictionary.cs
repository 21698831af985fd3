/*
 * Plain Dictionary subclass with no added members; its type parameter named Guid accepts any key
 * type.
 */
using System;
using System.Collections.Generic;

namespace WeldeFen.Base.Misc
{
    public class IdDictionary<Guid, T> : Dictionary<Guid, T> { }
}
