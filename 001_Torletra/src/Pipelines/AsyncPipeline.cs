/*
 * Keeps asynchronous steps in the order they were registered and awaits each one on the shared Msg
 * before the next step starts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torletra.Pipelines
{
    /// <summary>Runs its registered asynchronous steps one after another over one message.</summary>
    public class AsyncPipeline<T> : IPipelineAsync<T> where T : new()
    {
        private readonly List<Func<T, Task>> _steps = new List<Func<T, Task>>();

        public T Msg { get; set; } = new T();

        public async Task ExecuteAsync()
        {
            // If a step's task faults, the exception propagates and later steps never start.
            // ConfigureAwait(false) lets later steps resume off the caller's context.
            foreach (var step in _steps)
                await step(Msg).ConfigureAwait(false);
        }

        public IPipelineAsync<T> RegisterAsync(Func<T, Task> asyncTask)
        {
            _steps.Add(asyncTask);
            return this;
        }
    }
}
