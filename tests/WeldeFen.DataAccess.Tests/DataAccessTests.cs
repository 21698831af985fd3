/*
 * Exercises the user, project, membership and project-data stores of WeldeFenDbContext against a
 * SQLite database that DatabaseTestBase creates and migrates for each test instance. Each test
 * opens its own context on that database's connection string, writes through one store and reads
 * back through the same context. The delete test also checks that removing a project takes its
 * members and data rows with it and leaves other projects' rows in place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WeldeFen.Base.Db;
using WeldeFen.Base.Identity;
using WeldeFen.Base.Project;
using WeldeFen.Base.UserProject;
using WeldeFen.DataAccess.Sync;
using WeldeFen.EntityFramework.Repository.Services;
using Xunit;

namespace WeldeFen.DataAccess.Tests
{
    public class DataAccessTests : DatabaseTestBase
    {
        /// <summary>
        /// The first constructor argument is passed as null; only the local SQLite connection
        /// string is supplied.
        /// </summary>
        private WeldeFenDbContext NewContext() => new WeldeFenDbContext(null, LocalCs);

        private static User NewUser(string email, string password = "secret") =>
            new User { FirstName = "Ada", LastName = "Lovelace", Email = email, Password = password };

        /// <summary>
        /// Every call gives a new project Id and OwnerId. Created is a fixed whole-second time, and
        /// the project tests compare it for exact equality after it is read back.
        /// </summary>
        private static Project NewProject(string name) =>
            new Project { Id = Guid.NewGuid(), Name = name, OwnerId = Guid.NewGuid(), Customer = "Harbour Ltd", Created = new DateTime(2024, 3, 5, 14, 30, 0) };

        [Fact]
        public async Task Migration_RunAgain_KeepsSchemaAndRows()
        {
            using var db = NewContext();
            // The row is written before the migration runs again, so the single-user assertion
            // shows the rerun neither drops nor duplicates data.
            Assert.True(await db.User.RegisterUserAsync(NewUser("a@b.c")));

            new SyncMigrationService(LocalCs, "").Run();

            Assert.Single(await db.User.GetAllUsersAsync());
        }

        [Fact]
        public async Task Users_RegisterGivesIdsAndListsById()
        {
            using var db = NewContext();
            var first = NewUser("first@b.c");
            var fresh = NewUser("fresh@b.c");

            Assert.True(await db.User.RegisterUserAsync(first));
            Assert.True(await db.User.RegisterUserAsync(fresh));

            // Registration writes the new Id back into the passed User object; only that object is
            // checked here.
            Assert.NotEqual(Guid.Empty, fresh.Id);
            Assert.Equal("first@b.c", (await db.User.GetUserByIdAsync(first.Id)).Email);
            // Both sides are sorted, so the comparison does not depend on the order in which the
            // store returns users.
            Assert.Equal(new[] { first.Id, fresh.Id }.OrderBy(g => g), (await db.User.GetAllUsersAsync()).Select(u => u.Id).OrderBy(g => g));
            // An Id that was never registered yields null rather than an exception.
            Assert.Null(await db.User.GetUserByIdAsync(Guid.NewGuid()));
            Assert.True(await db.User.CheckEmailExists("fresh@b.c"));
            Assert.False(await db.User.CheckEmailExists("nobody@b.c"));
        }

        [Fact]
        public async Task Users_SignInAndChangePassword()
        {
            using var db = NewContext();
            var user = NewUser("sign@b.c", "old");
            await db.User.RegisterUserAsync(user);

            Assert.Equal(user.Id, (await db.User.AuthenticateUserAsync("sign@b.c", "old")).Id);
            // A wrong password for an existing email also yields null.
            Assert.Null(await db.User.AuthenticateUserAsync("sign@b.c", "wrong"));

            Assert.True(await db.User.UpdateUserPasswordAsync("sign@b.c", "new"));
            // Changing the password of an unknown email reports false instead of throwing.
            Assert.False(await db.User.UpdateUserPasswordAsync("nobody@b.c", "new"));
            // After the change, the old password no longer signs in.
            Assert.Null(await db.User.AuthenticateUserAsync("sign@b.c", "old"));
            Assert.Equal(user.Id, (await db.User.AuthenticateUserAsync("sign@b.c", "new")).Id);
        }

        [Fact]
        public async Task Projects_AddListFindUpdate()
        {
            using var db = NewContext();
            var project = NewProject("Bridge");
            Assert.True(await db.Project.AddProjectAsync(project));
            await db.Project.AddProjectAsync(NewProject("Hall"));

            // Names are sorted before comparing, so the row order returned by GetProjectsAsync
            // does not matter.
            Assert.Equal(new[] { "Bridge", "Hall" }, (await db.Project.GetProjectsAsync()).Select(p => p.Name).OrderBy(n => n));
            var found = await db.Project.GetProjectByNameAsync("Bridge");
            Assert.Equal(project.Id, found.Id);
            Assert.Equal(project.OwnerId, found.OwnerId);
            Assert.Equal(project.Created, found.Created);
            Assert.Null(await db.Project.GetProjectByNameAsync("Tunnel"));

            project.Customer = "City";
            project.Name = "Bridge 2";
            // Name and Customer change in one update, so the old name must then find nothing and
            // the new name must carry the new customer.
            Assert.True(await db.Project.UpdateProjectAsync(project));
            Assert.Null(await db.Project.GetProjectByNameAsync("Bridge"));
            Assert.Equal("City", (await db.Project.GetProjectByNameAsync("Bridge 2")).Customer);
        }

        [Fact]
        public async Task Members_InviteListAcceptRemove()
        {
            using var db = NewContext();
            var project = NewProject("Bridge");
            await db.Project.AddProjectAsync(project);
            Guid userId = Guid.NewGuid(), otherId = Guid.NewGuid();
            // Invitations without an Id get one of their own.
            var invitation = new ProjectUser { ProjectId = project.Id, UserId = userId };
            Assert.True(await db.ProjectUser.InviteUserToProjectAsync(invitation));
            Assert.True(await db.ProjectUser.InviteUserToProjectAsync(new ProjectUser { ProjectId = project.Id, UserId = otherId }));

            Assert.Equal(2, (await db.ProjectUser.GetProjectUsersAsync(project.Id)).Count());
            // The invitation is still unaccepted here, yet GetUserProjects already lists the
            // project.
            Assert.Equal(project.Id, Assert.Single(await db.ProjectUser.GetUserProjects(userId)).ProjectId);
            var pending = Assert.Single(await db.ProjectUser.GetUserProjectInvitationsAsync(userId));
            // This comparison relies on the invite call having written the generated Id back into
            // the invitation object.
            Assert.Equal(invitation.Id, pending.Id);
            Assert.False(pending.InvitationAccepted);

            // After acceptance, the default listing of pending invitations is empty and the
            // listing with true returns the accepted one.
            Assert.True(await db.ProjectUser.AcceptProjectInvitationAsync(invitation.Id, true));
            Assert.Empty(await db.ProjectUser.GetUserProjectInvitationsAsync(userId));
            Assert.Equal(invitation.Id, Assert.Single(await db.ProjectUser.GetUserProjectInvitationsAsync(userId, true)).Id);
            var declined = Assert.Single(await db.ProjectUser.GetUserProjectInvitationsAsync(otherId));
            Assert.True(await db.ProjectUser.AcceptProjectInvitationAsync(declined.Id, false));
            Assert.Empty(await db.ProjectUser.GetUserProjectInvitationsAsync(otherId, true));

            // Removal is by the membership row's Id, not by user or project.
            Assert.True(await db.ProjectUser.RemoveProjectUserAsync(invitation.Id));
            Assert.Equal(otherId, Assert.Single(await db.ProjectUser.GetProjectUsersAsync(project.Id)).UserId);
        }

        [Fact]
        public async Task ProjectData_AddListUpdate()
        {
            using var db = NewContext();
            var project = NewProject("Bridge");
            await db.Project.AddProjectAsync(project);
            var data = new Data { ProjectId = project.Id, JsonData = "{\"span\":12.5}", LastUpdatedBy = Guid.NewGuid(), LastUpdated = new DateTime(2024, 3, 5, 8, 0, 0) };

            Assert.True(await db.ProjectData.AddProjectDataAsync(data));
            var stored = Assert.Single(await db.ProjectData.GetProjectData(project.Id));
            Assert.Equal(data.Id, stored.Id);
            Assert.Equal(data.LastUpdatedBy, stored.LastUpdatedBy);
            Assert.Equal(data.LastUpdated, stored.LastUpdated);
            // An unknown project Id gives an empty sequence, not null.
            Assert.Empty(await db.ProjectData.GetProjectData(Guid.NewGuid()));

            stored.JsonData = "{\"span\":14.0}";
            // The update is made on the object read back from the store, which carries the stored
            // Id.
            Assert.True(await db.ProjectData.UpdateProjectDataAsync(stored));
            Assert.Equal("{\"span\":14.0}", Assert.Single(await db.ProjectData.GetProjectData(project.Id)).JsonData);
        }

        [Fact]
        public async Task DeleteProject_TakesMembersAndDataWithIt()
        {
            using var db = NewContext();
            var project = NewProject("Bridge");
            var kept = NewProject("Hall");
            await db.Project.AddProjectAsync(project);
            await db.Project.AddProjectAsync(kept);
            foreach (var p in new[] { project, kept })
            {
                // Unlike the members test, these rows get their Id set before the invite.
                await db.ProjectUser.InviteUserToProjectAsync(new ProjectUser { Id = Guid.NewGuid(), ProjectId = p.Id, UserId = Guid.NewGuid() });
                await db.ProjectData.AddProjectDataAsync(new Data { ProjectId = p.Id, JsonData = "{}" });
            }

            // Both projects have one member and one data row each, so the asserts below can tell
            // removed rows from kept ones.
            Assert.True(await db.Project.DeleteProjectAsync(project));

            Assert.Equal(kept.Id, Assert.Single(await db.Project.GetProjectsAsync()).Id);
            Assert.Empty(await db.ProjectUser.GetProjectUsersAsync(project.Id));
            Assert.Empty(await db.ProjectData.GetProjectData(project.Id));
            Assert.Single(await db.ProjectUser.GetProjectUsersAsync(kept.Id));
            Assert.Single(await db.ProjectData.GetProjectData(kept.Id));
        }
    }
}
