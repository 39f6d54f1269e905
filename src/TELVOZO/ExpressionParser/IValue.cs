namespace TELVOZO.ExpressionParser
{
    /// <summary>
    /// A node of a parsed float formula; Value computes it from its children on each read.
    /// </summary>
    public interface IValue
    {
        double Value { get; }
    }
}
