using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editable copy of a cell background; views bind to Background (a colour string).
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string background;

        /// <summary>
        /// A null model starts from CellBackground.Default.
        /// </summary>
        public CellBackgroundViewModel(CellBackground model) : base(model ?? CellBackground.Default)
        {
        }

        public override void SetModel(CellBackground model)
        {
            base.SetModel(model);
            Background = model.Background;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            model = model ?? new CellBackground();
            model.Background = Background;
            return model;
        }

        public string Background
        {
            get => background;
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }
    }
}
