/*
 * Builds the SQLite statements for ProjectUser rows, which link users to projects and record
 * whether an invitation was accepted. The queries are handed to ProjectUserBaseService, which
 * holds the connection. Inserts always start a link as a pending invitation, and a separate query
 * flips its accepted flag.
 */
using WeldeFen.Base.Project;
using System;
using System.Data;
using System.Data.SQLite;

namespace WeldeFen.DataAccess.Sqlite.Services
{
    public class ProjectUserService : ProjectUserBaseService
    {
        public ProjectUserService(string connectionString) : base(new SQLiteConnection(connectionString))
        {

        }

        /// <summary>
        /// Lets the SQL Server twin (011) run these queries on its own connection.
        /// </summary>
        protected ProjectUserService(IDbConnection dbConnection) : base(dbConnection)
        {
        }

        /// <summary>
        /// The row is chosen by its own Id, not by user and project, and passing false sets the
        /// flag back to pending.
        /// </summary>
        protected override Query AcceptProjectInvitationQuery(Guid Id, bool invitationAccepted)
        {
            return Query.New(new {Id, InvitationAccepted=invitationAccepted },
                $"UPDATE ProjectUser " +
                $"SET InvitationAccepted = @InvitationAccepted" +
                $" WHERE Id = @Id");
        }

        protected override Query GetInsertQuery(ProjectUser projectuser)
        {
            // The new Guid is written onto the caller's object, so after the call the caller holds
            // the Id that was inserted.
            if (projectuser.Id == Guid.Empty)
                projectuser.Id = Guid.NewGuid();
            // InvitationAccepted and InvitationDate come from here, not from the entity, so every
            // insert starts as pending and is stamped with the current UTC time.
            return Query.New(new { Id=projectuser.Id,UserId = projectuser.UserId, ProjectId = projectuser.ProjectId , InvitationAccepted=false,InvitationDate=DateTime.UtcNow}, 
            $"INSERT INTO ProjectUser (Id, UserId, ProjectId, InvitationAccepted, InvitationDate) VALUES " +
                $"(@Id, @UserId, @ProjectId, @InvitationAccepted, @InvitationDate)");
            
        }



        /// <summary>
        /// With the default false this lists a user's pending invitations; passing true lists
        /// accepted ones.
        /// </summary>
        protected override Query GetUserProjectInvitationsQuery(Guid userId, bool invitationAccepted = false)
        {
            return Query.New(new
            {
                UserId = userId,
                InvitationAccepted = invitationAccepted
            },
                $"SELECT * FROM ProjectUser " +
                $"WHERE InvitationAccepted = @InvitationAccepted AND UserId = @UserId");
        }

        /// <summary>
        /// Unlike insert, this writes the entity's own InvitationAccepted and InvitationDate values
        /// over the stored ones.
        /// </summary>
        protected override Query GetUpdateQuery(ProjectUser entity)
        {
            return Query.New(entity, $"UPDATE ProjectUser SET UserId = @UserId, ProjectId = @ProjectId, InvitationAccepted = @InvitationAccepted, InvitationDate = @InvitationDate WHERE Id = @Id");
        }

        protected override Query GetAllQuery()
        {
            return Query.New($"SELECT * FROM ProjectUser");
        }

        protected override Query GetByIdQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"SELECT * FROM ProjectUser WHERE Id=@Id");
        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM ProjectUser WHERE Id=@Id");
        }

        protected override Query GetProjectUsersAsyncQuery(Guid projectId)
        {
            return Query.New(new { ProjectId = projectId }, $"Select * FROM ProjectUser WHERE ProjectId=@ProjectId");
        }

        protected override Query GetUserProjectsQuery(Guid id)
        {
            // The parameter is a user id, matched against UserId rather than the row's Id.
            return Query.New(new { Id = id }, $"SELECT * FROM ProjectUser WHERE UserId=@Id");

        }

    }


}
