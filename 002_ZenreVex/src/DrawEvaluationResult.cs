namespace ZenreVex
{
    /// <summary>
    /// Draws found for hole cards on a flop or turn. A value type: a default result has no draw,
    /// and the evaluator sets flags on its local copy.
    /// </summary>
    public struct DrawEvaluationResult
    {
        public bool FlushDraw;

        /// <summary>
        /// Open-ended straight draw, or two gutshots with different missing ranks.
        /// </summary>
        public bool StraightDraw;

        public bool Gutshot;

        /// <summary>
        /// The rank that fills the gutshot (14 for the ace).
        /// </summary>
        public int GutshotOut;

        /// <summary>
        /// Backdoor flush draw: suited hole cards with one board card of their suit.
        /// </summary>
        public bool Backdoor;

        /// <summary>
        /// The flush draw is to the ace: hero holds the ace of the drawing suit.
        /// </summary>
        public bool AhighInFDro;
    }
}
