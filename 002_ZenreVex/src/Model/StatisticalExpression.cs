using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// An expression over statistics as stored: filters appear by id in Value, e.g. "12 > 30 and
    /// 15 &lt; 10", and FiltersIds lists them.
    /// </summary>
    [ProtoContract]
    public class StatisticalExpression
    {
        [ProtoMember(1)]
        public string Value = string.Empty;

        [ProtoMember(2)]
        public List<int> FiltersIds = new List<int>();

        /// <summary>
        /// Turns an expression written with filter names into the stored form: each known filter
        /// name becomes the filter's id. Longer names are replaced first, so a name that contains
        /// another name is not split.
        /// </summary>
        public static StatisticalExpression ParseNames(string text)
        {
            var result = new StatisticalExpression { Value = text ?? string.Empty };
            var filters = MultyEntityExtensions.GetEntities<Filter>()
                                               .Where(x => !string.IsNullOrWhiteSpace(x.Name))
                                               .OrderByDescending(x => x.Name.Length);
            foreach (var filter in filters)
            {
                var pattern = @"(?<![\w])" + Regex.Escape(filter.Name) + @"(?![\w])";
                if (!Regex.IsMatch(result.Value, pattern))
                    continue;
                result.Value = Regex.Replace(result.Value, pattern, filter.Id.ToString());
                if (!result.FiltersIds.Contains(filter.Id))
                    result.FiltersIds.Add(filter.Id);
            }

            return result;
        }
    }
}
