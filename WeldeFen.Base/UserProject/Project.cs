/*
 * Project record with a name, owner Id, customer and creation time, stored as a database entity.
 */
using System;

namespace WeldeFen.Base.UserProject
{
    public class Project : Db.BaseEntity
    {
        public string Name { get; set; }
        public Guid OwnerId { get; set; }
        public string Customer { get; set; }
        public DateTime Created { get; set; }
    }
}
