/*
 * The server's yes or no to a VerifySerialRequest's serial key.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class VerifySerialAnswer
    {
        [ProtoMember(1)]
        public bool IsSerialVerified;
    }
}
