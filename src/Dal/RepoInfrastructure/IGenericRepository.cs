/*
 * Declares the data-access operations each entity repository offers: insert, update, delete,
 * lookup and existence checks. Entities are limited to BaseEntity subtypes. Lookups go by Uuid or
 * by a predicate expression, and insert and the lookups also have task-returning async forms.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CaldaTec.Dal.DatabaseContext;


namespace CaldaTec.Dal.RepoInfrastructure
{
    public interface IGenericRepository<TEntity>  where TEntity : BaseEntity
    {
        TEntity Insert(TEntity entity);
        void Update(TEntity entity);
        void Delete(string Id);
        void Delete(TEntity entity);
        /// <summary>
        /// Removes every entity that matches the predicate, not just one.
        /// </summary>
        void Delete(Expression<Func<TEntity, bool>> where);
        TEntity GetByUuid(string Uuid);
        IEnumerable<TEntity> GetAll();
        TEntity Get(Expression<Func<TEntity, bool>> where);
        bool Exist(Expression<Func<TEntity, bool>> expression);

        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> GetByUuidAsync(string uuid);
        Task<IEnumerable<TEntity>> GetAllAsync();
        Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> where);
    }
}
