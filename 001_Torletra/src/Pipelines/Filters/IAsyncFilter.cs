/*
 * Filter contract that handles one message per Task-returning call.
 */
using System.Threading.Tasks;

namespace Torletra.Pipelines.Filters
{
    public interface IAsyncFilter<T>
    {
        Task ProcessAsync(T msg);
    }
} // namespace Torletra.Pipelines.Filters
