/*
 * Generic unit-of-work contract over entity sets: Create, Update and Delete only stage changes,
 * Query reads a set, and nothing is written until Commit or CommitAsync is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Reanimator.Welrevex.DataAccess
{
    public interface IDataContext
    {
        void Create<T>(T entity) where T : class;
        
        void Update<T>(T entity) where T : class;
        
        void Update<T>(T entity, System.Action<T> updateAction) where T : class;
        
        void Delete<T>(T entity) where T : class;
        
        void DeleteRange<T>(ICollection<T> entity) where T : class;
        
        IQueryable<T> Query<T>() where T : class;
        
        void Commit();
        
        Task CommitAsync();
    }
}
