namespace ClientServerCommon
{
    /// <summary>A packet the client sends; the header says who sends it.</summary>
    public interface IClientPacket
    {
        ClientPacketHeader Header { get; set; }
    }
}
