using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sync;
using System;

namespace WeldeFen.EntityFramework.Repository.Services
{
    /// <summary>
    /// Every service here is a Sync service over the central and the local connection string; with
    /// no central database, each call ends in the local one.
    /// </summary>
    public class WeldeFenDbContext : IDisposable
    {
        /// <summary>
        /// Shared instance; it stays null until some caller assigns it.
        /// </summary>
        public static WeldeFenDbContext Default;

        public WeldeFenDbContext(string remoteConnectionString, string localConnectionString)
        {
            this.User = new SyncUserService(remoteConnectionString, localConnectionString);
            this.ProjectData = new SyncDataService(remoteConnectionString, localConnectionString);
            this.Project = new SyncProjectService(remoteConnectionString, localConnectionString);
            this.ProjectUser = new SyncProjectUserService(remoteConnectionString, localConnectionString);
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
