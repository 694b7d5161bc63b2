namespace ZenreVex
{
    /// <summary>
    /// Tells what pair hero makes with the board.
    /// </summary>
    public interface IPairEvaluate
    {
        PairEvalRes GetPairType();
    }
}
