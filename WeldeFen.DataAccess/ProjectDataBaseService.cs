/*
 * Exposes project data rows through the generic base service and adds a per-project lookup whose
 * SQL derived classes supply.
 */
using WeldeFen.Base.Db;
using WeldeFen.DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess;

public  abstract class ProjectDataBaseService : BaseService<Data>, IProjectDataService
{
    protected abstract Query GetProjectDataQuery(Guid projectId);
    public ProjectDataBaseService(IDbConnection dbConnection) : base(dbConnection)
    {
    }

    /// <summary>
    /// Disposes the connection given at construction, so any later call on this service hits a
    /// disposed connection.
    /// </summary>
    public  void Dispose()
    {
        _connection.Dispose();
    }

    public async Task<IEnumerable<Data>> GetProjectData(Guid Id)
    {
        var query = GetProjectDataQuery(Id);
        return await QueryAsync(query);
    }

    public async Task<bool> AddProjectDataAsync(Data data)
    {
        // Replaces any Id already on the data with a fresh Guid before the insert, and the
        // caller's object keeps the new id.
        data.Id = Guid.NewGuid();
       return await AddAsync(data);
    }

    public async Task<bool> UpdateProjectDataAsync(Data data)
    {
        return await UpdateAsync(data);
    }
}
