/*
 * One-way conversion contract; in/out variance lets related types substitute.
 */
namespace Common
{
    public interface IConverter<in TIn, out TOut>
    {
        TOut Convert(TIn obj);
    }
}
