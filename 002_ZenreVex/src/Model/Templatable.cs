using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A style value of a cell: either its own (CustomValue) or a template. A template is looked up
    /// by id so that editing it restyles every cell that uses it; the copy kept here serves when
    /// the template is gone.
    /// </summary>
    [ProtoContract]
    public class Templatable<T> where T : class
    {
        [ProtoMember(1)]
        public T CustomValue;

        [ProtoMember(2)]
        public Template<T> Template;

        public Templatable()
        {
        }

        public Templatable(T customValue, Template<T> template = null)
        {
            CustomValue = customValue;
            Template = template;
        }

        public bool IsTemplated => Template != null;

        /// <summary>
        /// The value to draw with: the template's when one is set, else the cell's own.
        /// </summary>
        public T Value
        {
            get
            {
                if (Template == null)
                    return CustomValue;
                return (MultyEntityExtensions.IsValidEntityId<Template<T>>(Template.Id) ? Template.Id.GetEntity<Template<T>>()?.Value : null)
                       ?? Template.Value ?? CustomValue;
            }
        }
    }
}
