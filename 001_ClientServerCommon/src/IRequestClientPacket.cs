namespace ClientServerCommon
{
    /// <summary>A client packet the server answers with a TAnswer.</summary>
    public interface IRequestClientPacket<TAnswer> : IClientPacket
    {
    }
}
