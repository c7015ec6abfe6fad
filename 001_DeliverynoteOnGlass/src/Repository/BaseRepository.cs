/*
 * Generic insert-or-update, update, delete and query over one SQLiteAsyncConnection for any
 * BaseEntity type. The connection comes from the constructor or from InitDbConnection in a derived
 * class. With the parameterless constructor it stays null until InitDbConnection runs, and every
 * member uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using SQLite;

namespace DeliverynoteOnGlass.Repository
{
    public class BaseRepository<T> where T : BaseEntity, new()
    {
        public SQLiteAsyncConnection DatabaseConnection { get; private set; }

        public BaseRepository()
        {
        }

        public BaseRepository(SQLiteAsyncConnection databaseConnection)
        {
            InitDbConnection(databaseConnection);
        }


        protected void InitDbConnection(SQLiteAsyncConnection databaseConnection)
        {
            DatabaseConnection = databaseConnection;
        }

        public AsyncTableQuery<T> Table => DatabaseConnection.Table<T>();


        /// <summary>
        /// Looks for a row with the same Id first; a hit is passed to UpdateAsync, so repeated
        /// calls with one entity update that row rather than add new ones.
        /// </summary>
        public virtual async Task<int> InsertAsync(T entity)
        {
            var existingEntity = await DatabaseConnection.Table<T>().FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }
        public virtual async Task<int> UpdateAsync(T entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }
        public virtual async Task<int> DeleteAsync(T entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public virtual async Task<List<T>> QueryAsync(Expression<Func<T, bool>> expression)
        {
            return await DatabaseConnection.Table<T>().Where(expression).ToListAsync();
        }
    }
}
