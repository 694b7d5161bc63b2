using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Which lines the winnings graph draws (kept in ConfigWinGraphOptions): net won, all-in
    /// expectation, won at showdown and won without showdown.
    /// </summary>
    [ProtoContract]
    public class WinGraphOptions
    {
        [ProtoMember(1)]
        public bool IsNetWonVisible = true;

        [ProtoMember(2)]
        public bool IsAllinEvVisible = true;

        [ProtoMember(3)]
        public bool IsWonAtSdVisible = true;

        [ProtoMember(4)]
        public bool IsWonWithoutSdVisible = true;
    }
}
