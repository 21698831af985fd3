/*
 * Contract for a data-access service over one entity table: running prebuilt queries, plus adding,
 * fetching, updating and deleting entities keyed by Guid.
 */
using WeldeFen.Base.Db;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Contracts;

/// <summary>
/// Generic operations of a data-access service over one entity table.
/// </summary>
public interface IBaseService<TEntity> where TEntity : BaseEntity
{
    /// <summary>
    /// The four Query methods run a query the caller builds, such as one from Query.New with a
    /// parameter object and SQL text.
    /// </summary>
    Task<IEnumerable<TEntity>> QueryAsync(Query query);
    Task<TEntity> QueryFirstOrDefaultAsync(Query query);
    Task<bool> ExecuteAsync(Query query);
    Task<T> ExecuteScalarAsync<T>(Query query);
    Task<bool> AddAsync(TEntity entity);
    Task<bool> DeleteAsync(Guid id);
    Task<IEnumerable<TEntity>> GetAllAsync();
    Task<TEntity> GetAsync(Guid id);
    Task<bool> UpdateAsync(TEntity entity);
}
