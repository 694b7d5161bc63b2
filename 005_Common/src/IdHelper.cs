using System.Security.Cryptography;

namespace Common
{
    public static class IdHelper
    {
        /// <summary>
        /// A random positive id for a new entity or job; ids of different calls differ with near
        /// certainty.
        /// </summary>
        public static int GenerateUniqueId()
        {
            return RandomNumberGenerator.GetInt32(1, int.MaxValue);
        }
    }
}
