/*
 * Adapts a delegate to IConverter, so Convert just calls the wrapped function on its argument.
 */
using System;

namespace Common
{
    public class ConverterLambda<TIn, TOut> : IConverter<TIn, TOut>
    {
        private readonly Func<TIn, TOut> _func;

        public ConverterLambda(Func<TIn, TOut> func)
        {
            _func = func;
        }

        public TOut Convert(TIn obj)
        {
            return _func(obj);
        }
    }
}
