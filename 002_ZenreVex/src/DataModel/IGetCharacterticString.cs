namespace ZenreVex.DataModel
{
    public partial class GetCharStrByName : IGetCharacterticString
    {
    }

    public class GetCharStrByToString : IGetCharacterticString
    {
        /// <summary>
        /// The characteristic string is simply the object's ToString result.
        /// </summary>
        public string GetCharString(object obj)
        {
            return obj.ToString();
        }
    }
}
