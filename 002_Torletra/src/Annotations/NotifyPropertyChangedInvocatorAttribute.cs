using System;

namespace Torletra.Annotations
{
    /// <summary>Marks the method that raises PropertyChanged (a code-analysis hint; no behaviour).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }
        public NotifyPropertyChangedInvocatorAttribute(string parameterName) { ParameterName = parameterName; }
        public string ParameterName { get; }
    }
}
