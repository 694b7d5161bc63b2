using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content that holds nothing to edit (the player's nickname, the icon of his notes); the
    /// editor shows its name.
    /// </summary>
    public class FixedCellContentViewModel<T> : ViewModelBase<T>
    {
        private readonly string name;

        public FixedCellContentViewModel(T model, string name, object parent)
            : base(model, parent)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
