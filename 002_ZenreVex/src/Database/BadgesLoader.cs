/*
 * Computes which badges a player earns in one game type. It fetches that game type's statistics
 * from the shared stats cache, then evaluates each badge's statistical expression from the badge
 * repository against them and collects the ids of badges whose expression yields true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class BadgesLoader : IItemLoader<PlayerGameTypeId, List<int>>
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<int> LoadItem(PlayerGameTypeId player)
        {
            // A missing player entry or missing game-type data both end up null here and give an
            // empty list.
            var gameTypeStatData = _psdCache.GetPsd(player.Player)?.GetGameTypeDataFull(player.GameTypeId);
            var res = new List<int>();
            if (gameTypeStatData == null)
                return res;

            foreach (var badge in _badgesRepository.ListObjects.Where(x=>x.StatisticalExpression?.Value != null))
            {
                try
                {
                    var values = ExpressionHelper.Evaluate(badge.StatisticalExpression, gameTypeStatData);
                    // Only a boolean true awards the badge; non-boolean results, and evaluations
                    // that throw, leave it out.
                    if (values is bool)
                    {
                        if ((bool)values)
                            res.Add(badge.Id);
                    }
                }
                catch
                {
                }
            }

            return res;
        }

        private static PsdCache _psdCache;
        private static Repository<Badge> _badgesRepository;
        static BadgesLoader()
        {
            _psdCache = Workflow.Get<PsdCache>();
            _badgesRepository = Workflow.Get<Repository<Badge>>();
        }
    }
}
