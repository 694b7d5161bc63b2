using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientServerCommon
{
    /// <summary>
    /// The type id of each packet type. On the wire a packet is a protobuf message with a length
    /// prefix whose field number is the type id, so the reader knows what type to make. The ids
    /// are part of the protocol: never change or reuse one.
    /// </summary>
    public static class TypeIdHelper
    {
        private static readonly Dictionary<Type, int> IdsByType = new Dictionary<Type, int>
        {
            { typeof(AssymetricOpenedKeyRequest), 1 },
            { typeof(AssymetricOpenedKeyAnswer), 2 },
            { typeof(EncryptedPacket), 3 },
            { typeof(VersionInfoRequest), 4 },
            { typeof(VersionInfo), 5 },
            { typeof(TrialInfoRequest), 6 },
            { typeof(TrialInfoAnswer), 7 },
            { typeof(TrialInfo), 8 },
            { typeof(LicenseInfoRequest), 9 },
            { typeof(LicenseInfoAnswer), 10 },
            { typeof(SubscriptionInfo), 11 },
            { typeof(PurchasedPacksInfo), 12 },
            { typeof(VerifySerialRequest), 13 },
            { typeof(VerifySerialAnswer), 14 },
            { typeof(LastUpdateFileRequest), 15 },
        };

        private static readonly Dictionary<int, Type> TypesById = IdsByType.ToDictionary(x => x.Value, x => x.Key);

        /// <summary>The type id of the packet's type; ArgumentException for a type that is no packet.</summary>
        public static int GetTypeId(object packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException(nameof(packet));
            }
            if (!IdsByType.TryGetValue(packet.GetType(), out var typeId))
            {
                throw new ArgumentException("Not a packet type: " + packet.GetType().FullName, nameof(packet));
            }
            return typeId;
        }

        /// <summary>The packet type with this id, or null for an unknown id (a protobuf-net TypeResolver).</summary>
        public static Type GetTypeById(int typeId)
        {
            TypesById.TryGetValue(typeId, out var type);
            return type;
        }
    }
}
