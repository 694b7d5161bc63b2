namespace ZenreVex
{
    /// <summary>
    /// Tells whether hero holds only a high card.
    /// </summary>
    public interface IHightCardEvaluate
    {
        HighCardEvalRes Evaluate();
    }
}
