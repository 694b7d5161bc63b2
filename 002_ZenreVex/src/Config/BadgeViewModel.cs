/*
 * Edits one badge. SetModel copies a Badge's image file name, boolean statistical expression,
 * text, border, font and background into bindable properties and child view models, and GetModel
 * writes them back into a Badge, deriving IsText from the text. A colour picked in
 * BackgroundPicker reaches Background through PickBorderBrush. ChangeImage copies a chosen image
 * into the images folder and points ImagePath and ImageFileName at the copy.
 */
using ZenreVex.Model;
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ICommand = System.Windows.Input.ICommand;

namespace ZenreVex.Config
{
    public class BadgeViewModel : MultiEntityViewModel<Badge>
    {
        private string _ImagePath, _ImageFileName, _Text, _Background;
        StatisticalExpressionViewModel _Expression;
        /// <summary>
        /// Only _BackgroundPicker is created here. Field initializers run before the base
        /// constructor, so it already exists when the constructor subscribes to it, while
        /// _BorderBrushPicker stays null until assigned.
        /// </summary>
        ColorPickerViewModel _BorderBrushPicker, _BackgroundPicker = new ColorPickerViewModel(null);
        FontOptionsViewModel _FontOptions;
        BorderOptionsViewModel _Border;

        /// <summary>
        /// A colour picked in BackgroundPicker becomes the badge's background.
        /// </summary>
        public BadgeViewModel(Badge model) : base(model)
        {
            BackgroundPicker.SelectedColorChanged += PickBorderBrush;
        }

        public override void SetModel(Badge model)
        {
            base.SetModel(model);

            // ImagePath is rebuilt from the images folder plus the stored file name, and only the
            // name is written back in GetModel.
            ImagePath = Directories.Images + "\\" + model.ImageFileName;
            ImageFileName = model.ImageFileName;
            Expression = new StatisticalExpressionViewModel(model.StatisticalExpression, shouldBeBoolean: true) { ShouldBeBoolean = true };
            Text = model.Text;
            Border = new BorderOptionsViewModel(model.Border);
            FontOptions = new FontOptionsViewModel(model.FontOptions);
            BackgroundPicker.SelectedColor = model.Background;
            // Background is also set straight from the model, so it matches the model whether or
            // not setting SelectedColor above raised the picker's change event.
            Background = model.Background;
        }

        public override Badge GetModel(Badge model)
        {
            base.GetModel(model);
            model.ImageFileName = ImageFileName;
            model.StatisticalExpression = Expression.GetModel();
            model.Text = Text;
            model.Border = Border.GetModel();
            model.Background = Background;
            model.FontOptions = FontOptions.GetModel();
            // A badge counts as text only when Text has a non-whitespace character: null, empty or
            // "  " give IsText false, while "VPIP" gives true.
            model.IsText = !String.IsNullOrWhiteSpace(Text);
            return model;
        }

        #region Properties

        public string ImagePath
        {
            get { return _ImagePath; }
            set
            {
                _ImagePath = value; RaisePropertyChanged();
            }
        }

        public string ImageFileName
        {
            get { return _ImageFileName; }
            set
            {
                _ImageFileName = value; RaisePropertyChanged();
            }
        }

        public StatisticalExpressionViewModel Expression
        {
            get { return _Expression; }
            set { _Expression = value; RaisePropertyChanged(); }
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; RaisePropertyChanged(); }
        }

        public ColorPickerViewModel BorderBrushPicker
        {
            get { return _BorderBrushPicker; }
            set
            {
                _BorderBrushPicker = value; RaisePropertyChanged();
            }
        }

        public String Background
        {
            get { return _Background; }
            set
            {
                _Background = value; RaisePropertyChanged();
            }
        }

        public ColorPickerViewModel BackgroundPicker
        {
            get { return _BackgroundPicker; }
            set
            {
                _BackgroundPicker = value; RaisePropertyChanged();
            }
        }

        public FontOptionsViewModel FontOptions
        {
            get { return _FontOptions; }
            set
            {
                _FontOptions = value; RaisePropertyChanged();
            }
        }

        public BorderOptionsViewModel Border
        {
            get { return _Border; }
            set
            {
                _Border = value; RaisePropertyChanged();
            }
        }

        #endregion

        public System.Windows.Input.ICommand ChangeImageCommand
        {
            // A new RelayCommand is built on every read of this property.
            get { return new RelayCommand(ChangeImage); }
        }

        public System.Windows.Input.ICommand OpenExpressionHelperCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    System.Diagnostics.Process.Start("explorer.exe", "http://google.com");
                });
            }
        }

        private void ChangeImage()
        {
            string dst;
            // The ?. and FirstOrDefault yield null when the dialog returns no list or an empty
            // one, and a null file ends the method with the badge unchanged.
            var file = Workflow.Get<IFileDialogs>().ChooseFiles(multiselect: false, filterString: FileDialogHelper.ImageFilter)?.FirstOrDefault();
            if (file == null) return;
            dst = FileHelper.GetFilePathInAnotherDir(file, Directories.Images);
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(dst));
            try
            {
                // The copy overwrites any file of the same name already in the images folder.
                System.IO.File.Copy(file, dst, true);
            }
            catch (Exception ex)
            {
                // After a failed copy the error is shown and ImagePath and ImageFileName keep
                // their old values.
                System.Windows.MessageBox.Show(ex.Message);
                return;
            }
            ImagePath = dst;
            // Only the bare file name is kept, matching how SetModel rebuilds ImagePath from the
            // images folder.
            ImageFileName = FileHelper.GetJustFileName(dst);
        }

        /// <summary>
        /// Handles BackgroundPicker.SelectedColorChanged, subscribed in the constructor, so the
        /// picked hex string becomes Background.
        /// </summary>
        private void PickBorderBrush(string hex)
        {
            Background = hex;
        }
    }
}
