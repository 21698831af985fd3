using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sqlite.Services;
using System;

namespace WeldeFen.EntityFramework.Repository.Services
{
    /// <summary>
    /// Despite the remote parameter, every service here uses only the local SQLite connection
    /// string.
    /// </summary>
    public class WeldeFenDbContext : IDisposable
    {
        /// <summary>
        /// Shared instance; it stays null until some caller assigns it.
        /// </summary>
        public static WeldeFenDbContext Default;

        public WeldeFenDbContext(string remoteConnectionString, string localConnectionString)
        {
            this.User = new SqliteUserService(localConnectionString);
            this.ProjectData = new SqliteProjectDataService(localConnectionString);
            this.Project = new ProjectService(localConnectionString);
            this.ProjectUser = new ProjectUserService(localConnectionString);
        }

        public IUserService User { get; }
        public IProjectDataService ProjectData { get; }
        public IProjectService Project { get; }
        public IProjectUserService ProjectUser { get; }

        /// <summary>
        /// Nothing is released here; the inner services are not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
