/*
 * Links a user to a project by Id, with an invitation date set to local time on creation and an
 * acceptance flag.
 */
using System;

namespace WeldeFen.Base.Project
{
    public class ProjectUser : Db.BaseEntity
    {
        public Guid ProjectId { get; set; }

        public Guid UserId { get; set; }
        public DateTime InvitationDate { get; set; } = DateTime.Now;
        public bool InvitationAccepted { get; set; }
    }
}
