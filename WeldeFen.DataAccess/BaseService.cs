/*
 * Provides a generic async data-access layer over one IDbConnection using Dapper. Derived services
 * supply SQL through the abstract query builders. The public CRUD methods ask for the matching
 * Query, run it against the stored connection, and map rows onto TEntity. Write methods turn the
 * count of affected rows into a bool.
 */
using Dapper;
using WeldeFen.Base.Db;
using WeldeFen.DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess;

public abstract class BaseService<TEntity> : IBaseService<TEntity> where TEntity : BaseEntity
{
    /// <summary>
    /// Every method uses this connection for the service's whole lifetime; the derived classes'
    /// Dispose methods decide whether it is disposed.
    /// </summary>
    protected readonly IDbConnection _connection;

    public BaseService(IDbConnection dbConnection)
    {
        _connection = dbConnection;
    }

    public async Task<IEnumerable<TEntity>> QueryAsync(Query query) =>
        await _connection.QueryAsync<TEntity>(query.Sql, query.Parameters);

    /// <summary>
    /// Returns the first mapped row, or the default of TEntity when the query yields no rows.
    /// </summary>
    public async Task<TEntity> QueryFirstOrDefaultAsync(Query query) => await _connection.QueryFirstOrDefaultAsync<TEntity>(query.Sql, query.Parameters);



    /// <summary>
    /// A statement that matches nothing, such as an UPDATE hitting 0 rows, gives 0 affected rows
    /// and so false rather than an error.
    /// </summary>
    public async Task<bool> ExecuteAsync(Query query) =>
        await _connection.ExecuteAsync(query.Sql, query.Parameters) > 0;

    public async Task<T> ExecuteScalarAsync<T>(Query query) =>
        await _connection.ExecuteScalarAsync<T>(query.Sql, query.Parameters);

    protected abstract Query GetInsertQuery(TEntity entity);
    protected abstract Query GetDeleteQuery(Guid id);
    protected   abstract Query GetUpdateQuery(TEntity entity);
    /// <summary>
    /// Each write method asks the derived class for its SQL first and then executes it, using the
    /// same greater-than-zero rule for insert, delete and update.
    /// </summary>
    public async Task<bool> AddAsync(TEntity entity)
    {
        var query = GetInsertQuery(entity);
        return await _connection.ExecuteAsync(query.Sql, query.Parameters) > 0;
    }


    public async Task<bool> DeleteAsync(Guid id)
    {
        var query = GetDeleteQuery(id);
        
        return await _connection.ExecuteAsync(query.Sql,query.Parameters) > 0;

    }

    protected abstract Query GetAllQuery();
    public async Task<IEnumerable<TEntity>> GetAllAsync()
    {
        var query = GetAllQuery();
        return await _connection.QueryAsync<TEntity>(query.Sql);
    }

    protected abstract Query GetByIdQuery(Guid id);
    /// <summary>
    /// Yields default when no row matches the id, so callers must handle a missing entity.
    /// </summary>
    public async Task<TEntity> GetAsync(Guid id)
    {
        var query = GetByIdQuery(id);
        return await _connection.QueryFirstOrDefaultAsync<TEntity>(query.Sql,query.Parameters);
    }

    public async Task<bool> UpdateAsync(TEntity entity)
    {
        var query = GetUpdateQuery(entity);
        return await _connection.ExecuteAsync(query.Sql, query.Parameters) > 0;
    }
}
