namespace ZenreVex.Common
{
    /// <summary>
    /// Filter strings for the file dialogs.
    /// </summary>
    public static class FileDialogHelper
    {
        public const string ImageFilter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
    }
}
