using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// The folder and file choosers; each returns null when the user cancels.
    /// </summary>
    public interface IFileDialogs
    {
        string ChooseDirectory();

        /// <summary>
        /// filterString is a file dialog filter ("Images|*.png;*.jpg"); null shows every file.
        /// </summary>
        List<string> ChooseFiles(bool multiselect, string filterString);
    }
}
