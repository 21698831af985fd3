/*
 * Event argument type carrying no data beyond EventArgs.
 */
using System;

namespace WeldeFen.Base.BIM
{
    public class ClonedEventargs: EventArgs
    {

    }
}
