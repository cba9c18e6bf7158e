using System.Threading.Tasks;

namespace Torletra.Pipelines
{
    /// <summary>
    /// The asynchronous counterpart of IPipeline. RegisterAsync returns the pipeline so
    /// registrations can be chained, and ExecuteAsync returns a Task that callers should await.
    /// </summary>
    public interface IPipelineAsync<T>
    {
        /// <summary>
        /// Gets or sets the MSG.
        /// </summary>
        /// <value>
        /// The MSG.
        /// </value>
        T Msg { get; set; }

        /// <summary>
        /// Queue the task for asynchronous execution.
        /// </summary>
        /// <returns></returns>
        Task ExecuteAsync();

        /// <summary>
        /// Register an Task to run within the pipelines async queue. 
        /// </summary>
        /// <param name="asyncTask">The async task.</param>
        /// <returns></returns>
        IPipelineAsync<T> RegisterAsync(System.Func<T, Task> asyncTask);
    }
} // namespace Torletra.Pipelines
