/*
 * Holds one process-wide key answer in a static field; nothing in this class assigns it.
 */
using ClientServerCommon;

namespace ZenreVex
{
    public class NetData
    {
        public static AssymetricOpenedKeyAnswer KeyAnswer;
    }
}
