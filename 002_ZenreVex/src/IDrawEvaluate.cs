namespace ZenreVex
{
    /// <summary>
    /// Finds the draws of hole cards on a board.
    /// </summary>
    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }
}
