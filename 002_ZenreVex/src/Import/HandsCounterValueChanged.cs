/*
 * A Prism composite event whose payload is HandsCounterValueChangedArgs; it adds nothing to its
 * base.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    public class HandsCounterValueChanged : CompositePresentationEvent<HandsCounterValueChangedArgs>
    {
    }
}
