using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The layout of a HUD or popup: its stat pages (tabs) and how the tabs look. A stat page item
    /// can itself hold a popup, so the Get methods walk nested popups too.
    /// </summary>
    [ProtoContract]
    public class Popup : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();

        /// <summary>
        /// A colour name or #ARGB string; null leaves the window's default.
        /// </summary>
        [ProtoMember(2)]
        public string Background;

        [ProtoMember(3)]
        public bool IsSmallerTabsSize;

        [ProtoMember(4)]
        public PopupTabsPlacement TabsPlacement;

        public Popup()
        {
        }

        /// <summary>
        /// A popup with the single given page.
        /// </summary>
        public Popup(StatPage statPage)
        {
            StatPages.Add(statPage);
        }

        public List<StatPageItem> GetAllStatPageItems()
        {
            var result = new List<StatPageItem>();
            foreach (var item in (StatPages ?? new List<StatPage>()).Where(x => x?.StatPageItems != null).SelectMany(x => x.StatPageItems))
            {
                result.Add(item);
                if (item.Content is Popup nested)
                    result.AddRange(nested.GetAllStatPageItems());
            }
            return result;
        }

        public List<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>()
                                        .Where(x => x.Cells != null).SelectMany(x => x.Cells).ToList();
        }

        /// <summary>
        /// Every item and cell content that shows one filter.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<IFilterContainer>()
                                        .Union(GetAllCells().Select(x => x.Content).OfType<IFilterContainer>());
        }

        public List<NotesContainer> GetAllNotesContainers()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<NotesContainer>().ToList();
        }
    }
}
