/*
 * Trial state that TrialInfoAnswer carries encrypted for the client's RSA key.
 */
using System;
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class TrialInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public DateTime DateEnds;

        [ProtoMember(3)]
        public int DaysLeft;
    }
}
