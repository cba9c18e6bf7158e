/*
 * The synchronous counterpart of AsyncPipeline: actions run in registration order on one shared
 * Msg, and Register returns the pipeline so calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace Torletra.Pipelines
{
    /// <summary>Runs its registered steps in order over one message.</summary>
    public class Pipeline<T> : IPipeline<T> where T : new()
    {
        private readonly List<Action<T>> _steps = new List<Action<T>>();

        public T Msg { get; set; } = new T();

        public void Execute()
        {
            // A step that throws stops the loop, and the remaining steps do not run.
            foreach (var step in _steps)
                step(Msg);
        }

        public IPipeline<T> Register(Action<T> action)
        {
            _steps.Add(action);
            return this;
        }
    }
}
