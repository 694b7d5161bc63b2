using ClientServerCommon;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads the game data a room shows in its table window titles.
    /// </summary>
    public interface ITableTitleDataHelper
    {
        TableTitleData GetData(string tableTitle);
    }
}
