/*
 * View model for a player picker that holds the current choice in SelectedObject, which is either
 * a NicknameRoom or a PlayerAliasViewModel. Each choice is stored in ConfigPlayerDialog, saved,
 * and then passed to the observer. Every path that changes the player first calls CanChangePlayer,
 * which refuses while a manual import runs. Event subscriptions keep Aliases in step with alias
 * edits. Config changes and the end of a manual import rebuild the recent list, and the start of
 * an import empties it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System.Linq;
using System.Windows.Input;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.Import;
using Common.CompositeEvents;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
	public class PlayerDialogViewModel : ObservableObject
	{
		/// <summary>
		/// May be null; every call on it goes through ?.
		/// </summary>
		private readonly IPlayerDialogObserver observer;
		/// <summary>
		/// Used only to drop recent players that the repository no longer contains.
		/// </summary>
		private PlayersRepository repository = Workflow.Get<PlayersRepository>();
		private ObservableCollection<NicknameRoom> lastSelectedPlayers;
		/// <summary>
		/// A NicknameRoom is stored boxed here, so comparisons with it use Equals rather than
		/// reference equality.
		/// </summary>
		private object selectedObject;
		private bool isOpened;
		private ImportStateProvider importStateProvider;

		/// <summary>
		/// Offers the stored aliases and the players chosen last (ConfigPlayerDialog), and follows
		/// alias edits, config saves and manual imports; the observer hears of each choice.
		/// </summary>
		public PlayerDialogViewModel(IPlayerDialogObserver observer)
		{
			this.observer = observer;
			importStateProvider = Workflow.Get<ImportStateProvider>();
			Aliases = MultyEntityExtensions.GetEntities<PlayerAlias>().Select(x => new PlayerAliasViewModel(x)).ToObservableCollection();
			UpdatePlayersFromConfig();

			Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(AliasesOnItemAdded, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(AliasesOnItemRemoved, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(AliasesOnItemChanged, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigPlayerDialog>>().Subscribe(OnLastSelectedPlayers_ListChangedInIUiThread, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnManualImportStarted, ThreadOption.UIThread);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnManualImportEnded, ThreadOption.UIThread);
		}

		public ObservableCollection<PlayerAliasViewModel> Aliases { get; set; }

		public ObservableCollection<NicknameRoom> LastSelectedPlayers
		{
			get { return lastSelectedPlayers; }
			set
			{
				lastSelectedPlayers = value;
				RaisePropertyChanged(nameof(LastSelectedPlayers));
			}
		}

		public object SelectedObject
		{
			get { return selectedObject; }
			set
			{
				selectedObject = value;
				// Any new selection also sets IsOpened to false.
				if (IsOpened)
				{
					IsOpened = false;
				}

				RaisePropertyChanged(nameof(SelectedObject));
			}
		}

		public IPlayersProvider SelectedPlayersProvider
		{
			// If the selection implements IPlayersProvider it is used as is; otherwise an alias
			// view model yields its model. With nothing selected the result is null.
			get { return SelectedObject as IPlayersProvider ?? (SelectedObject as PlayerAliasViewModel)?.GetModel(); }
		}

		public bool IsOpened
		{
			get { return isOpened; }
			set
			{
				isOpened = value;
				RaisePropertyChanged(nameof(IsOpened));
			}
		}

		/// <summary>
		/// Each read builds a new command object.
		/// </summary>
		public ICommand ChoosePlayerCommand { get { return new RelayCommand(OnChoosePlayerCommand); } }

		public ICommand EditAliasesCommand { get { return new RelayCommand(OnEditAliasesCommand); } }

		public RelayCommand<PlayerAliasViewModel> SelectAliasCommand
		{
			get { return new RelayCommand<PlayerAliasViewModel>(OnSelectAliasCommand, p => SelectedObject != p); }
		}

		public RelayCommand<NicknameRoom> SelectPlayerCommand
		{
			// Equals is needed here because a boxed NicknameRoom never matches by reference,
			// whereas alias view models can be compared by reference.
			get { return new RelayCommand<NicknameRoom>(OnSelectPlayerCommand, p => !Equals(SelectedObject, p)); }
		}

		private void OnChoosePlayerCommand()
		{
			if (!CanChangePlayer())
				return;

			NicknameRoom? nicknameRoom = SearchPlayerService.ShowSearchPlayerDialog();
			// Checked again because a manual import can start while the search dialog is open.
			if (!CanChangePlayer())
				return;

			if (nicknameRoom == null || Equals(nicknameRoom.Value, SelectedObject))
				return;

			OnSelectPlayerCommand(nicknameRoom.Value);
		}

		private void OnSelectAliasCommand(PlayerAliasViewModel p)
		{
			if (!CanChangePlayer())
				return;

			SelectedObject = p;
			// The config is saved before the observer is told; the alias is then fetched again by
			// its id.
			ConfigPlayerDialog.I.OnAliasSelected(p.Model.Id);
			ConfigPlayerDialog.I.Save();
			observer?.OnPlayerAliasSelected(p.Model.Id.GetEntity<PlayerAlias>());
		}

		private void OnSelectPlayerCommand(NicknameRoom nickRoom)
		{
			// Repeats the equality check so that calls arriving from OnChoosePlayerCommand are
			// also covered.
			if (Equals(nickRoom, SelectedObject) || !CanChangePlayer())
				return;

			SelectedObject = nickRoom;
			ConfigPlayerDialog.I.OnPlayerSelected(nickRoom);
			ConfigPlayerDialog.I.Save();
			observer?.OnPlayerSelected(nickRoom);
			// Keeps the recent list from showing the current player, matching the filter in
			// UpdatePlayersFromConfig.
			LastSelectedPlayers.RemoveIfExists(nickRoom);
		}

		private void UpdatePlayersFromConfig()
		{
			// For example, if the config lists A, B and C, B is selected and C is not in the
			// repository, the new list is [A].
			LastSelectedPlayers =
				ConfigPlayerDialog.I.LastSelectedPlayers.Where(p => !Equals(p, SelectedObject) && repository.ContainsPlayer(p))
					.ToObservableCollection();
		}

		private void OnEditAliasesCommand()
		{
			// Opens the config window, or brings it forward if open, and then switches to its
			// aliases tab.
			OpenWindowHelper.OpenWindowOrActivate<ConfigWindow>(() =>
				new ConfigWindow().SetOpenInCenterMouse()).Content.Cast<System.Windows.FrameworkElement>().FindChild<ConfigView>().AliasesTab.IsSelected = true;
			IsOpened = false;
		}

		public IEnumerable<NicknameRoom> GetSelectedPlayers()
		{
			// Null when nothing is selected.
			return SelectedPlayersProvider?.GetPlayers();
		}

		private bool CanChangePlayer()
		{
			if (importStateProvider.IsManualImportRunning)
			{
				// Tells the user why the change was refused.
				Workflow.Get<IMessageDialogService>().ShowOkDialog(MainWindow.YouCantCangePlayerDuringImport);
				return false;
			}

			return true;
		}

		private void AliasesOnItemAdded(PlayerAlias alias)
		{
			Aliases.Add(new PlayerAliasViewModel(alias));
		}

		private void AliasesOnItemRemoved(PlayerAlias alias)
		{
			// Matches by id, since the deleted instance need not be the one held by the view
			// model.
			Aliases.RemoveAll(a => a.Model.Id == alias.Id);
		}

		private void AliasesOnItemChanged(PlayerAlias alias)
		{
			// Updates the view model in place; an id with no matching entry is ignored.
			Aliases.FirstOrDefault(y => y.Model.Id == alias.Id)?.SetModel(alias);
		}

		private void OnLastSelectedPlayers_ListChangedInIUiThread(ConfigPlayerDialog config)
		{
			DispatcherHelper.InvokeIfNotSTA(UpdatePlayersFromConfig);
		}

		private void OnManualImportStarted(object obj)
		{
			// The recent list stays empty until the import ends and OnManualImportEnded rebuilds
			// it.
			LastSelectedPlayers?.Clear();
		}

		private void OnManualImportEnded(object obj)
		{
			UpdatePlayersFromConfig();
		}
	}
}
