/*
 * Async storage contract for T: mutations return a success flag, and lookups and deletes use a
 * string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaFen.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
