/*
 * Serves project data from the local service alone: adding, reading by id and updating each await
 * the local call and return its result unchanged. Dispose releases both the remote and the local
 * service.
 */
using WeldeFen.Base.Db;
using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sql.Services;
using WeldeFen.DataAccess.Sqlite.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.EntityFramework.Repository.Services
{
    internal class SyncDataService : IProjectDataService, IDisposable
    {
        private readonly IProjectDataService remoteService;
        private readonly IProjectDataService localService;

        /// <summary>
        /// Both inner services are created here from their connection strings, so this object owns
        /// them and must be disposed to release them.
        /// </summary>
        public SyncDataService(string remoteConnectionString, string localConnectionString)
        {
            remoteService = new SqlProjectDataService(remoteConnectionString);
            localService = new SqliteProjectDataService(localConnectionString);
        }
        public async Task<bool> AddProjectDataAsync(Data data)
        {
            return await localService.AddProjectDataAsync(data);

        }

        public void Dispose()
        {
            remoteService?.Dispose();
            localService?.Dispose();
        }

        public async Task<IEnumerable<Data>> GetProjectData(Guid Id)
        {
            return await localService.GetProjectData(Id);

        }

        public async Task<bool> UpdateProjectDataAsync(Data data)
        {
            return await localService.UpdateProjectDataAsync(data);
        }
    }
}
