using System;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Container for a list of filter interfaces where they can be added, configured, or removed etc.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IPipeline<T>
    {
        /// <summary>
        /// Gets or sets the MSG.
        /// </summary>
        /// <value>
        /// The MSG.
        /// </value>
        T Msg { get; set; }

        /// <summary>
        /// Executes the pipeline.
        /// </summary>
        void Execute();

        /// <summary>
        /// Register an Action to run after all filters have run. 
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        IPipeline<T> Register(Action<T> action);
    }
} // namespace Torletra.Pipelines
