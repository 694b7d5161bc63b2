/*
 * Carries the notes display settings between a ConfigNotes model and a bindable view. SetModel
 * copies the font sizes directly and wraps each stored color in its own ColorPickerViewModel.
 * GetModel writes the sizes and each picker's SelectedColor back onto the model it is given. Most
 * properties raise a change notification when assigned, so the view refreshes. The pickers stay
 * null until SetModel runs, so GetModel depends on SetModel having been called first.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        #region SetModel
        /// <summary>
        /// Builds a fresh ColorPickerViewModel for every color instead of updating the existing
        /// pickers, so anything bound to an old picker is told through the property change to
        /// rebind to the new one.
        /// </summary>
        public override void SetModel(ConfigNotes model)
        {
            // Font sizes are plain doubles and are copied unchanged; they are not checked against
            // AvailableFontSizes, so a stored size outside that list is kept.
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new ColorPickerViewModel(model.DateForeground);
            Background = new ColorPickerViewModel(model.Background);
            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
        }
        #endregion

        #region GetModel
        /// <summary>
        /// Changes the model passed in and returns that same instance, so the caller's object holds
        /// the edited values; members of ConfigNotes not assigned here are left as they were.
        /// </summary>
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            model.NotesFontSize = NotesFontSize;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            return model;
        }
        #endregion

        #region AvailableFontSizes
        /// <summary>
        /// Holds the font sizes offered to the view. Unlike the other properties, its setter raises
        /// no change notification, so a binding sees only the list that is present when it first
        /// reads it.
        /// </summary>
        private List<double> availableFontSizes;
        public List<double> AvailableFontSizes
        {
            get { return availableFontSizes; }
            set { availableFontSizes = value; }
        }
        #endregion

        #region NotesFontSize
        private double notesFontSize;
        public double NotesFontSize
        {
            get { return notesFontSize; }
            set
            {
                notesFontSize = value;
                RaisePropertyChanged("NotesFontSize");
            }
        }
        #endregion

        #region NotesForeground
        private ColorPickerViewModel notesForeground;
        public ColorPickerViewModel NotesForeground
        {
            get { return notesForeground; }
            set
            {
                notesForeground = value;
                RaisePropertyChanged("NotesForeground");
            }
        }
        #endregion

        #region DateFontSize
        private double dateFontSize;
        public double DateFontSize
        {
            get { return dateFontSize; }
            set
            {
                dateFontSize = value;
                RaisePropertyChanged("DateFontSize");
            }
        }
        #endregion

        #region DateForeground
        private ColorPickerViewModel dateForeground;
        public ColorPickerViewModel DateForeground
        {
            get { return dateForeground; }
            set
            {
                dateForeground = value;
                RaisePropertyChanged("DateForeground");
            }
        }
        #endregion

        #region Background
        private ColorPickerViewModel background;
        public ColorPickerViewModel Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }
        #endregion

        #region SeparatorBrush
        private ColorPickerViewModel separatorBrush;
        public ColorPickerViewModel SeparatorBrush
        {
            get { return separatorBrush; }
            set
            {
                separatorBrush = value;
                RaisePropertyChanged("SeparatorBrush");
            }
        }
        #endregion

        #region StatNoteMarkerBrush
        private ColorPickerViewModel statNoteMarkerBrush;
        public ColorPickerViewModel StatNoteMarkerBrush
        {
            get { return statNoteMarkerBrush; }
            set
            {
                statNoteMarkerBrush = value;
                RaisePropertyChanged("StatNoteMarkerBrush");
            }
        }
        #endregion

        #region Preview
        /// <summary>
        /// Holds a UI element rather than a plain value; assigning it raises a change notification
        /// so a bound presenter shows the new element.
        /// </summary>
        private FrameworkElement preview;
        public FrameworkElement Preview
        {
            get { return preview; }
            set
            {
                preview = value;
                RaisePropertyChanged("Preview");
            }
        }
        #endregion
    }
}
