/*
 * Edits a saved range report and drives building, rebuilding, stopping and opening its stored
 * result. The base constructor calls SetModel to copy the model into bindable properties, and
 * GetModel copies them back. Changes to the listed choices, the stats range or the expression call
 * GetModel().SaveEntity(), so the stored report follows the editor. A build saves the model, runs
 * RangeReportBuilder with a cancellation token kept in _cts, stores the result through
 * IRangeResearchDbService and shows it as Result. Opening the result loads its data on a worker
 * thread and shows it in a topmost popup window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common.CompositeEvents;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.RangeResearch
{
	using System.ComponentModel;

	public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
	{
		// Set by the initializer, which runs before the base constructor calls SetModel.
		private readonly IRangeResearchDbService _rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
		private List<ColorMarker> _availableColorMarkers;
		private List<GameTypeOption> _availableGameTypes;
		private List<PopupProfile> _availableProfiles;
		private List<Rooms> _availableRooms;
		private bool _isNameInEditMode;
		private BaseStatsRangeViewModel _baseStatsRange;
		private StatisticalExpressionViewModel _expression;
		private bool _isFish;
		private bool _isReg;
		private ColorMarker _colorMarker;
		private GameTypeOption _gameType;
		private ProgressViewModel _buildProgress;
		/// <summary>
		/// Backs HasReportResult, which decides whether Build or Rebuild is offered and whether the
		/// result can be opened.
		/// </summary>
		private bool _reportExists;
		private string _buildProgressResult;
		private PopupProfile _popupProfile;
		private Rooms _room;
		/// <summary>
		/// Backs IsOpeningReport; it is true while OpenReportCommandExecute runs, so the open
		/// command cannot start twice.
		/// </summary>
		private bool _isOpeningReport;
		private double _loadReportProgressPercents;
		private RangeReportResultViewModel _result;
		private bool _isReportTabSelected;
		/// <summary>
		/// Holds the token source of the latest build only; StopCommand cancels it.
		/// </summary>
		private CancellationTokenSource _cts;

		/// <summary>
		/// Fills the choices (game types, colour markers, popup profiles, rooms), follows their
		/// changes, and saves the report whenever a choice, a range or the expression changes.
		/// </summary>
		public RangeReportViewModel(RangeReport model) : base(model)
		{
			// Rooms.All is put first as the choice for every room; GetModel stores it as a null
			// room.
			AvailableRooms = new List<Rooms> { Rooms.All };
			AvailableRooms.AddRange(RoomsHelper.AllRooms);
			UpdateAvailableGameTypes(ConfigGameTypes.I);
			// Runs after the base constructor's SetModel, so a report with no marker (ColorMarker
			// null) gets the blank placeholder here.
			BuildAvailableColorMarkers();
			BuildAvailableProfiles();
			// If the service is null, the result counts as absent.
			HasReportResult = _rangeResearchDbService?.HasData(model.Id) ?? false;

			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(UpdateAvailableGameTypes, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(UpdateAvailableColorMarkers, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(OnPopupProfileChanged, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PopupProfile>>().Subscribe(OnPopupProfileRemoved, ThreadOption.UIThread);

			// These handlers are attached only after SetModel and the list builders above have set
			// the properties, so filling the editor does not save the report.
			PropertyChanged += OnPropertyChanged;
			BaseStatsRange.Changed += OnBaseStatsRangeChanged;
			Expression.PropertyChanged += OnExpressionPropertyChanged;
		}

		/// <summary>
		/// Opens the stored result of the report as a popup.
		/// </summary>
		public ICommand OpenReportCommand
		{
			// A new command is made on every get; it can run only when a stored result exists and
			// no open is in progress.
			get { return new RelayCommand(OpenReportCommandExecute, () => HasReportResult && !IsOpeningReport); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(RangeReport model)
		{
			base.SetModel(model);

			BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange);
			Expression = new StatisticalExpressionViewModel(model.Expression) { ShouldBeBoolean = true };
			IsReg = model.IsReg;
			IsFish = model.IsFish;

			// Guid.Empty means no marker and gives null; an id that is no longer configured also
			// gives null from FirstOrDefault.
			ColorMarker = model.ColorMarkerId != Guid.Empty
				? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId)
				: null;

			// Id 0 means no game type; an unknown id or 0 falls back to the first configured game
			// type, which is null only if none are configured.
			GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.GetGameType(model.GameTypeOptionId) : null;

			if (GameType == null)
				GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();

			// A missing stored profile falls back to the first profile in the repository.
			PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
			Room = model.Room ?? Rooms.All;

			// The header of a stored result gives the text shown under the build controls, e.g.
			// 120 loaded of 4500 processed reads "120/4500" followed by the PlayersFound text.
			var reportHeader = _rangeResearchDbService.GetReportHeader(model.Id);
			if (reportHeader == null)
				return;
			BuildProgressResult = $"{reportHeader.PlayersLoaded}/{reportHeader.PlayersProcessed} {Properties.RangeResearch.PlayersFound}";
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override RangeReport GetModel(RangeReport model)
		{
			base.GetModel(model);

			// The blank placeholder from BuildAvailableColorMarkers has Color null, so choosing it
			// is stored as Guid.Empty, mirroring SetModel.
			model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;

			model.BaseStatsRange = BaseStatsRange.GetModel();
			model.Expression = Expression.GetModel();

			model.IsReg = IsReg;
			model.IsFish = IsFish;
			// Reads GameType.Id directly.
			model.GameTypeOptionId = GameType.Id;
			// Rooms.All is stored as null so SetModel can map it back to Rooms.All.
			model.Room = Room == Rooms.All ? (Rooms?)null : Room;
			// No profile is stored as 0.
			model.PopupProfileId = PopupProfile?.Id ?? 0;

			return model;
		}

		public List<ColorMarker> AvailableColorMarkers
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _availableColorMarkers; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _availableColorMarkers = value; }
		}

		public List<GameTypeOption> AvailableGameTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _availableGameTypes; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _availableGameTypes = value; }
		}

		public List<PopupProfile> AvailableProfiles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _availableProfiles; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _availableProfiles = value; }
		}

		public List<Rooms> AvailableRooms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _availableRooms; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _availableRooms = value; }
		}

		public bool IsNameInEditMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isNameInEditMode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_isNameInEditMode = value;
				RaisePropertyChanged();
			}
		}

		public BaseStatsRangeViewModel BaseStatsRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _baseStatsRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _baseStatsRange = value; RaisePropertyChanged(); }
		}

		public StatisticalExpressionViewModel Expression
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _expression; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _expression = value; RaisePropertyChanged(); }
		}

		public bool IsFish
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isFish; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isFish = value;
				RaisePropertyChanged();
			}
		}

		public bool IsReg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isReg; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isReg = value; RaisePropertyChanged(); }
		}

		public ColorMarker ColorMarker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _colorMarker; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_colorMarker = value;
				RaisePropertyChanged();
			}
		}

		public GameTypeOption GameType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _gameType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _gameType = value; RaisePropertyChanged(); }
		}

		public ProgressViewModel BuildProgress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _buildProgress; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _buildProgress = value; RaisePropertyChanged(); }
		}

		public bool HasReportResult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _reportExists; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _reportExists = value; RaisePropertyChanged(); }
		}

		public string BuildProgressResult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _buildProgressResult; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _buildProgressResult = value; RaisePropertyChanged(); }
		}

		public PopupProfile PopupProfile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _popupProfile; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _popupProfile = value; RaisePropertyChanged(); }
		}

		public Rooms Room
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _room; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _room = value; RaisePropertyChanged(); }
		}

		public bool IsOpeningReport
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isOpeningReport; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isOpeningReport = value; RaisePropertyChanged(); }
		}

		public double LoadReportProgressPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _loadReportProgressPercents; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _loadReportProgressPercents = value; RaisePropertyChanged(); }
		}

		public RangeReportResultViewModel Result
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _result; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _result = value; RaisePropertyChanged(); }
		}

		public bool IsReportTabSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isReportTabSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isReportTabSelected = value; RaisePropertyChanged();
			}
		}

		public ICommand BuildReportCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(BuildReportCommandExecuted, BuildReportCommandCanExecute); }
		}
		
		public ICommand RebuildReportCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(RebuildReportCommandExecuted, RebuildReportCommandCanExecute); }
		}

		public ICommand StopCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(StopCommandExecuted, StopCommandCanExecute); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void OpenReportCommandExecute()
		{
			try
			{
				// The finally block resets this flag on every exit, including the early returns
				// after an error dialog.
				IsOpeningReport = true;

				// LoadReport runs on a worker thread; a null result means the stored data could
				// not be read.
				var report = await Task.Factory.StartNew(LoadReport);
				if (report == null) {
					Workflow.Get<IMessageDialogService>().ShowOkDialog("Can't load report data");
					return;
				}
				var stat = new StatisticsViewData
				{
					GameTypeOption = GameType,
					GameTypeStatData = report.Data
				};

				// With no chosen profile, the profile configured for the current game type is
				// used.
				var profile = PopupProfile ?? ConfigGameTypes.I.GetPopupProfileId(GameType.GameType).GetEntity<PopupProfile>();
				if (profile == null) {
					Workflow.Get<IMessageDialogService>().ShowOkDialog($"No popup for \"{GameType}\"");
					return;
				}

				var mainView = new MainPopupLogical(stat, new StatisticsViewContext
				{
					IsRangeResearchReport = true,
					PopupProfile = profile
				}, profile);

				var popupView = new PopupWindowLogical(mainView) { PinOnMoved = false };

				var window = popupView.GetRootView().ToForceGCOnClosed(GCHelper.CollectAndLog);

				popupView.RootView = window;
				ManualTreeHelper.SetLogicalView(window, popupView);
				// The window opens near the mouse, offset by -50 and -75, and is fitted to the
				// monitor.
				WindowPositionHelper.SetToOpenNearMouseToFitMonitor(window, -50, -75);
				PopupHelper.SetIsMainPopup(window, true);
				ManualPopupHelper.InitializePopup(window, popupView, mainView, 0);

				window.Topmost = true;
				window.Show();
			}
			finally
			{
				IsOpeningReport = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BuildReportCommandExecuted()
		{
			if (!IsCorrectInput())
				return;

			// The current editor state is saved first, so the builder and the stored result use
			// the same settings.
			var report = GetModel().SaveEntity();
			await BuildReport(report);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void RebuildReportCommandExecuted()
		{
			if (!IsCorrectInput())
				return;

			// The old stored result is deleted on a worker thread before the new build starts.
			await Task.Factory.StartNew(DeleteLoadedReport);
			var report = GetModel().SaveEntity();
			await BuildReport(report);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task BuildReport(RangeReport report)
		{
			// Clearing the result makes Rebuild unavailable and hides the old summary while
			// building.
			BuildProgressResult = null;
			HasReportResult = false;

			var playersCount = Workflow.Get<PlayersRepository>().PlayersCount;
			var buildObserver = new RangeReportBuildObserver(playersCount);
			BuildProgress = new ProgressViewModel(buildObserver);
			var buildReport = new RangeReportBuilder(buildObserver);

			// Asks WPF to query CanExecute again now that BuildProgress is working, so Build and
			// Rebuild turn off and Stop turns on.
			CommandManager.InvalidateRequerySuggested();

			var ctk = new CancellationTokenSource();
			// Kept in the field so StopCommandExecuted can cancel this build.
			_cts = ctk;

			var reportResult = new RangeReportResult();
			reportResult.Data = await buildReport.BuildReportAsync(report, ctk.Token);
			// With null Data the found count is 0; the header is still built and saved.
			reportResult.Header = new RangeReportResultHeader(report, reportResult.Data?.PlayersFound ?? 0,
				buildObserver.PlayersProcessedWhileFinding, buildObserver.LoadedPlayers);

			buildObserver.OnSavingStarted();
			// Saving runs on a worker thread, between the observer's saving-start and saving-end
			// calls.
			await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));
			buildObserver.OnSavingCompleted();

			// The result counts as present only when the builder returned data.
			if (reportResult.Data != null)
			{
				HasReportResult = true;
			}
			else
			{
				HasReportResult = false;
			}

			// E.g. 120 loaded of 4500 processed after 3 minutes 27 seconds gives "120/4500
			// <PlayersFound text>, 00:03:27".
			BuildProgressResult =
				$"{buildObserver.LoadedPlayers}/{buildObserver.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {buildObserver.ElapsedTime:hh\\:mm\\:ss}";
			CommandManager.InvalidateRequerySuggested();

			// update ui
			Result = new RangeReportResultViewModel(reportResult);
			// Selecting the new result lets the view show it at once.
			Result.IsSelected = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HasGameType()
		{
			return GameType != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsCorrectInput()
		{
			// is database not empty?
			if (!IsDatabaseNotEmpty())
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
				return false;
			}

			// A blank expression needs no check; a filled one that is not yet verified is verified
			// now, and the build stops if it still fails.
			if (!string.IsNullOrWhiteSpace(Expression.Value) && !Expression.IsVerified)
			{
				Expression.VerifyCommand.Execute(null);
				if (!Expression.IsVerified)
				{
					Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
					return false;
				}
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsDatabaseNotEmpty()
		{
			// A database with zero built hands counts as empty and blocks building.
			return DatabaseService.GetBuiltHandsCount() > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPlayerDataLoaded()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAvailableColorMarkers(ConfigColorMarkers obj)
		{
			BuildAvailableColorMarkers();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildAvailableColorMarkers()
		{
			// ToList copies the configured markers, so inserting the placeholder leaves the
			// configuration list unchanged.
			AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();

			// The placeholder with Color null stands for "no marker" and is stored as Guid.Empty
			// by GetModel.
			AvailableColorMarkers.Insert(0, new ColorMarker() {Color = null});

			// A current choice is kept; only a null choice becomes the placeholder.
			ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAvailableGameTypes(ConfigGameTypes configGameTypes)
		{
			// The event argument is not used; the list is read again from the ConfigGameTypes
			// singleton.
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPopupProfileAdded(PopupProfile profile)
		{
			BuildAvailableProfiles();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPopupProfileRemoved(PopupProfile profile)
		{
			BuildAvailableProfiles();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildAvailableProfiles()
		{
			// The repository's own list is used, so the profile choices follow its contents.
			AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPopupProfileChanged(PopupProfile profile)
		{
			BuildAvailableProfiles();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these five property names trigger a save; progress, result and edit-mode
			// changes raised during use do not.
			if (e.PropertyName == "IsReg" || e.PropertyName == "ColorMarker" ||
				e.PropertyName == "GameType" || e.PropertyName == "IsFish" || e.PropertyName == "Room")
			{
				GetModel().SaveEntity();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBaseStatsRangeChanged(BaseStatsRangeViewModel obj)
		{
			GetModel().SaveEntity();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExpressionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			GetModel().SaveEntity();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool BuildReportCommandCanExecute()
		{
			// Build and Rebuild exclude each other: Build only while no result is stored, Rebuild
			// only when one is.
			if (HasReportResult)
				return false;
			if (!HasGameType())
				return false;
			// Before the first build there is no progress model, so nothing can be running.
			if (BuildProgress == null)
				return true;

			return !BuildProgress.IsWorking;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool RebuildReportCommandCanExecute()
		{
			if (!HasReportResult || !HasGameType())
				return false;
			if (BuildProgress == null)
				return true;

			return !BuildProgress.IsWorking;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopCommandExecuted()
		{
			// Cancels the token passed to BuildReportAsync in BuildReport.
			_cts.Cancel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool StopCommandCanExecute()
		{
			// Stop is offered only while a build's progress reports work in progress.
			return BuildProgress?.IsWorking ?? false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private RangeReportResultData LoadReport()
		{
			// Passes this as the loading observer; it runs on a worker thread, started from
			// OpenReportCommandExecute.
			return Workflow.Get<IRangeResearchDbService>().GetReportData(Model.Id, GameType.Id, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeleteLoadedReport()
		{
			// Removes the stored result for this report's id; RebuildReportCommandExecuted runs it
			// before building again.
			Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
		}
	}
}
