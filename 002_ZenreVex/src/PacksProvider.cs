/*
 * Holds the pack ids that the user's filters reference, together with current and obsolete 16-byte
 * key and IV arrays. CheckUserPacksIds must run before packet headers are filled, because
 * ClientPacketHeaderHelper copies UsedPacksIds into each header and would copy null until then.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex
{
    public class PacksProvider
    {
        public static List<string> UsedPacksIds;

        public static readonly byte[] Key = new byte[]
        {
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00,
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00
        };

        public static readonly byte[] IV = new byte[]
        {
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00,
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00
        };

        public static readonly byte[] KeyObsolete = new byte[]
        {
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00,
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00
        };

        public static readonly byte[] IVObsolete = new byte[]
        {
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00,
            (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00, (byte) 0x00
        };

        /// <summary>
        /// Scans every filter in the repository, keeps the non-empty PackId values and removes
        /// duplicates. For example, two filters from pack A and one filter with no pack give a list
        /// holding just A.
        /// </summary>
        public static void CheckUserPacksIds()
        {
            UsedPacksIds = Workflow.Get<Common.Repository<Model.Filter>>().ListObjects.Where(x => !string.IsNullOrEmpty(x.PackId))
                .Select(x => x.PackId).Distinct().ToList();
        }
    }
}
