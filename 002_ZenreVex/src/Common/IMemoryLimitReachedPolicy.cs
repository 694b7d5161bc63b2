namespace ZenreVex.Common
{
    /// <summary>
    /// Decides from the machine's free memory and the program's own (both in MB) whether the
    /// program uses too much.
    /// </summary>
    public interface IMemoryLimitReachedPolicy
    {
        bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb);
    }
}
