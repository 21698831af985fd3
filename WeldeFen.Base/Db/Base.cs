/*
 * Holds a base row type with a Guid Id and two attributes. The attributes only store a table name
 * or column flags for whatever code reads them.
 */
using System;

namespace WeldeFen.Base.Db
{
    public class BaseEntity
    {
        /// <summary>
        /// Id is flagged CanAdd true and CanUpdate false.
        /// </summary>
        [WeldeFen.Base.Db.WeldeFenColumn( canAdd: true, canUpdate: false)]
        public Guid Id { get; set; }
    }

    public class WeldeFenColumnAttribute : Attribute
    {
        public WeldeFenColumnAttribute(bool canAdd, bool canUpdate)
        {
            CanAdd = canAdd;
            CanUpdate = canUpdate;
        }
        public bool CanAdd { get; }
        public bool CanUpdate { get; }
    }

    public class WeldeFenTableAttribute : Attribute
    {
        public string Name { get; }
        public WeldeFenTableAttribute(string name)
        { 
            Name = name;
        }
    }
}
