/*
 * Implements the repository operations over one DbContext's set for one entity type derived from
 * BaseEntity, which is looked up by its string Uuid. Insert, Update and the Delete overloads only
 * change what the context tracks. Nothing reaches the database until that context is saved, so
 * every repository built on the same context has its changes stored together. Reads query at once:
 * GetAll and GetAllAsync load the whole table into a list, and Get returns the first match or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Dal.RepoInfrastructure
{
    /// <summary>
    /// The repository operations over one DbContext. Changes are stored by the unit of work's Save.
    /// </summary>
    public class GenericRepository<TEntity> : IGenericRepository<TEntity> where TEntity : BaseEntity
    {
        private readonly DbSet<TEntity> _dbSet;

        public GenericRepository(DbContext dbContext)
        {
            _dbSet = dbContext.Set<TEntity>();
            Context = dbContext;
        }

        protected DbContext Context { get; }

        public TEntity Insert(TEntity entity)
        {
            return _dbSet.Add(entity);
        }

        /// <summary>
        /// Stores the entity whether or not a row with its uuid exists yet.
        /// </summary>
        public void Update(TEntity entity)
        {
            // Find is given the entity's Uuid as the key, and it checks entities the context
            // already tracks before it queries the database.
            var stored = _dbSet.Find(entity.Uuid);
            // A missing row makes this an insert. Otherwise SetValues copies the given entity's
            // values onto the tracked one, so the object passed in never becomes tracked itself.
            if (stored == null)
                _dbSet.Add(entity);
            else
                Context.Entry(stored).CurrentValues.SetValues(entity);
        }

        public void Delete(string Id)
        {
            // An unknown id finds nothing, so nothing is removed and no exception is thrown.
            var stored = _dbSet.Find(Id);
            if (stored != null)
                _dbSet.Remove(stored);
        }

        /// <summary>
        /// A null entity, or one with no stored row, leaves nothing to delete.
        /// </summary>
        public void Delete(TEntity entity)
        {
            if (entity != null)
                Delete(entity.Uuid);
        }

        public void Delete(Expression<Func<TEntity, bool>> where)
        {
            // The Where query is not run here. RemoveRange enumerates it, loading every matching
            // row so that each can be marked deleted.
            _dbSet.RemoveRange(_dbSet.Where(where));
        }

        public TEntity GetByUuid(string Uuid)
        {
            return _dbSet.Find(Uuid);
        }

        public IEnumerable<TEntity> GetAll()
        {
            return _dbSet.ToList();
        }

        public TEntity Get(Expression<Func<TEntity, bool>> where)
        {
            // Returns null when nothing matches. No order is given, so with several matches the
            // database decides which row comes first.
            return _dbSet.FirstOrDefault(where);
        }

        public bool Exist(Expression<Func<TEntity, bool>> expression)
        {
            return _dbSet.Any(expression);
        }

        public Task<TEntity> InsertAsync(TEntity entity)
        {
            // Insert only touches the context and does no I/O, so the task is already complete
            // when it is returned.
            return Task.FromResult(Insert(entity));
        }

        public Task<TEntity> GetByUuidAsync(string uuid)
        {
            return _dbSet.FindAsync(uuid);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }

        public Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> where)
        {
            return _dbSet.FirstOrDefaultAsync(where);
        }
    }
}
