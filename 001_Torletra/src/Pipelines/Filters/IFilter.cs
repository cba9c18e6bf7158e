namespace Torletra.Pipelines.Filters
{
    /// <summary>
    /// Interface for all filter implementations
    /// </summary>
    public interface IFilter<in T>
    {
        /// <summary>
        /// T is contravariant, so a filter written for a base type also accepts a derived message.
        /// </summary>
        void Process(T msg);
    }
} // namespace Torletra.Pipelines.Filters
