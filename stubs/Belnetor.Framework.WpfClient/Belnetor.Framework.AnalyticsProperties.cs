// Stand-in for the framework's Belnetor.Framework.AnalyticsProperties namespace; not the real code.
using System;

namespace Belnetor.Framework.AnalyticsProperties
{
    public class ValueDescription<T>
    {
        public ValueDescription(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; }

        public string Description { get; }
    }

    public class ValueDescription<T, TData> : ValueDescription<T>
    {
        public ValueDescription(T value, string description, TData data)
            : base(value, description)
        {
            Data = data;
        }

        public TData Data { get; }
    }

    /// <summary>
    /// The properties of one analysis of a manuscript.
    /// </summary>
    public sealed class AnalysisProperties
    {
        public AnalysisProperties(Guid analysisId)
        {
            AnalysisId = analysisId;
        }

        public Guid AnalysisId { get; }
    }
}
