/*
 * View model for a dialog that picks, and can optionally create, a database on a server
 * connection. The constructor wraps the connection and hooks LoadDatabases to its Connected event,
 * then starts connecting; each load fills Databases off the UI thread and preselects a name.
 * OkCommand checks the chosen name, creates the database when allowed and absent, then raises
 * DialogSuccess, after which the owner reads DialogResult. CancelCommand only raises
 * DialogCanceled. DatabaseName, Databases and IsLoadingDatabases are shared between loading, the
 * OK checks and the bound view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.Database {
    public class DatabaseDialogViewModel : ObservableObject, IDialogViewModel<DatabaseDialogResult> {
        #region variables

        /// <summary>
        /// Suggested name. LoadDatabases may append a number to it, and that longer name is kept
        /// for later reloads.
        /// </summary>
        private string defaultDatabaseName;
        private readonly DatabaseTypes databaseType;
        private readonly bool allowCreateDatabase;
        private bool isStartUpDialog;
        /// <summary>
        /// May be null, in which case only the type check filters the list.
        /// </summary>
        private readonly IDatabaseFilter databaseFilter;
        private ServerConnectionViewModel serverConnection;
        private ObservableCollection<string> databases;
        private string databaseName;
        private bool isDatabasesLoaded;
        private string errorMessage;
        private bool isCreatingDatabase;
        private bool isLoadingDatabases;

        #endregion

        #region events

        /// <summary>
        /// Both events are invoked without a null check, so the owner must subscribe before either
        /// command runs.
        /// </summary>
        public event Action DialogSuccess;
        public event Action DialogCanceled;

        #endregion

        #region ctor

        /// <summary>
        /// Starts connecting to the given server at once; once connected, its databases of the
        /// allowed type are listed, with initialDatabase suggested.
        /// </summary>
        public DatabaseDialogViewModel(ServerConnection serverConnection, string initialDatabase, DatabaseTypes databaseType, bool allowCreateDatabase, bool isStartUpDialog, IDatabaseFilter databaseFilter) {
            defaultDatabaseName = initialDatabase;
            this.databaseType = databaseType;
            this.allowCreateDatabase = allowCreateDatabase;
            this.isStartUpDialog = isStartUpDialog;
            this.databaseFilter = databaseFilter;
            Databases = new ObservableCollection<string>();

            // A null connection is replaced by a fresh default ServerConnection, so
            // ServerConnection is never null after construction.
            ServerConnection = new ServerConnectionViewModel(serverConnection ?? new ServerConnection());
            // Every successful connect, also to another server later, lists that server's
            // databases.
            ServerConnection.Connected += LoadDatabases;

            // Connecting runs after the Connected subscription, so the first successful connect
            // already triggers a load.
            ICommand connect = ServerConnection.ConnectCommand;
            if (connect.CanExecute(null)) {
                connect.Execute(null);
            }
        }

        #endregion

        #region interface members

        /// <summary>
        /// Built anew on each read from the current connection model and DatabaseName.
        /// </summary>
        public DatabaseDialogResult DialogResult => new DatabaseDialogResult {
            ServerConnection = ServerConnection.GetModel(),
            DatabaseName = DatabaseName
        };

        #endregion

        #region properties

        public bool AllowCreateDatabase => allowCreateDatabase;

        /// <summary>
        /// True if showing this dialog upon first launch
        /// </summary>
        public bool IsStartUpDialog {
            get { return isStartUpDialog; }
            set { isStartUpDialog = value; }
        }

        public ServerConnectionViewModel ServerConnection {
            get { return serverConnection; }
            set {
                serverConnection = value;
                RaisePropertyChanged(nameof(ServerConnection));
            }
        }

        public ObservableCollection<string> Databases {
            get { return databases; }
            set {
                databases = value;
                RaisePropertyChanged(nameof(Databases));
            }
        }

        public string DatabaseName {
            get { return databaseName; }
            set {
                databaseName = value;
                RaisePropertyChanged(nameof(DatabaseName));
            }
        }

        public bool IsDatabasesLoaded {
            get { return isDatabasesLoaded; }
            set {
                isDatabasesLoaded = value;
                RaisePropertyChanged(nameof(IsDatabasesLoaded));
            }
        }

        public string ErrorMessage {
            get { return errorMessage; }
            set {
                errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        public bool IsCreatingDatabase {
            get { return isCreatingDatabase; }
            set {
                isCreatingDatabase = value;
                RaisePropertyChanged(nameof(IsCreatingDatabase));
            }
        }

        public bool IsLoadingDatabases {
            get { return isLoadingDatabases; }
            set {
                isLoadingDatabases = value;
                RaisePropertyChanged(nameof(IsLoadingDatabases));
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Each read of this property builds a new RelayCommand. The existence checks run on the
        /// thread pool, so the UI stays responsive.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(async() => {
            var sc = ServerConnection.GetModel();

            // Check if database of other type exists
            if(string.IsNullOrWhiteSpace(DatabaseName) || await System.Threading.Tasks.Task.Factory.StartNew(() =>
                PgDatabaseHelper.DatabaseExists(DatabaseName, sc)
                && databaseType == DatabaseTypes.TELVAREL3
                && AllowCreateDatabase
                && !DatabaseService.IsCalsaLia3Database(sc, DatabaseName))) {
                // Shown while the dialog stays open. ErrorMessage is not cleared on later success.
                ErrorMessage = string.Format("Database \"{0}\" {1}", DatabaseName, Properties.Common.AlreadyExists);
                return;
            }

            // When creation is not allowed, or the database already exists, OK simply succeeds
            // with the selected name.
            if (AllowCreateDatabase && !await System.Threading.Tasks.Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(DatabaseName, sc))) {
                IsCreatingDatabase = true;
                try {
                    await CreateDatabaseAsync();
                    IsCreatingDatabase = true;
                    DialogSuccess();
                } catch (Exception e) {
                    // A failed create, including the existence re-check in CreateDatabaseAsync,
                    // leaves the dialog open with the message shown.
                    ErrorMessage = e.Message;
                }
                IsCreatingDatabase = false;
            } else {
                DialogSuccess();
            }
        }, () => {
            // OK is enabled only when loading has finished, the name is not blank and the server
            // is connected. If creation is not allowed, the name must also appear in Databases, so
            // a typed name that is not listed keeps OK disabled.
            if(!IsLoadingDatabases) {
                if(!string.IsNullOrWhiteSpace(DatabaseName)) {
                    if(ServerConnection.IsConnected) {
                        if (AllowCreateDatabase) {
                            return true;
                        } else {
                            return Databases.Contains(DatabaseName);
                        }
                    }
                }
            }

            return false;
        });

        public ICommand CancelCommand => new RelayCommand(() => {
            DialogCanceled();
        });

        #endregion

        #region methods

        /// <summary>
        /// Checks again that the name is free, throwing InvalidOperationException if it is taken,
        /// then creates the database on the thread pool.
        /// </summary>
        public async System.Threading.Tasks.Task CreateDatabaseAsync() {
            var sc = ServerConnection.GetModel();
            var exists = await System.Threading.Tasks.Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(DatabaseName, sc));

            if(exists) {
                throw new InvalidOperationException(string.Format("{0} \"{1}\" {2}", Properties.Common.Database, DatabaseName, Properties.Common.AlreadyExists));
            }

            await System.Threading.Tasks.Task.Factory.StartNew(() => {
                DatabaseService.CreateDatabase(sc, DatabaseName);
            });
        }

        #endregion

        #region functions

        /// <summary>
        /// Async void because it is an event handler. Every failure inside the try is caught and
        /// turned into ErrorMessage, so nothing escapes to the caller.
        /// </summary>
        private async void LoadDatabases() {
            IsLoadingDatabases = true;
            try {
            var sc = ServerConnection.GetModel();

            // ToList materialises the names once, so the Contains checks below do not query the
            // server again.
            var allDatabases = await System.Threading.Tasks.Task.Factory.StartNew(() => PgDatabaseHelper.GetAllDatabases(sc).ToList());
            // Each name is kept only if it passes the type check and, when a filter is set, the
            // filter too. This runs per database off the UI thread.
            var databases = await System.Threading.Tasks.Task.Factory.StartNew(() => allDatabases.Where(x => DatabaseTypesHelper.VerifyAnyOfType(sc, x, databaseType) && (databaseFilter == null || databaseFilter.HitsFilter(sc, x)) ).ToList());

            Databases = databases.ToObservableCollection();

            // The default name is taken by a database hidden by the type or filter. Appending the
            // absolute unique id gives a new name, for example "demo" with id -42 becomes
            // "demo42".
            if (allDatabases.Contains(defaultDatabaseName) && !Databases.Contains(defaultDatabaseName)) {
                defaultDatabaseName += Math.Abs(IdHelper.GenerateUniqueId());
            }

            if (AllowCreateDatabase) {
                if (defaultDatabaseName != null && !Databases.Contains(defaultDatabaseName)) {
                    // Puts the proposed new name first so it can be picked for creation.
                    Databases.Insert(0, defaultDatabaseName);
                }
            }

            // Prefer the default name. Otherwise take the first listed name, or null when the list
            // is empty.
            if(defaultDatabaseName != null && Databases.Contains(defaultDatabaseName)) {
                DatabaseName = defaultDatabaseName;
            } else {
                DatabaseName = Databases.FirstOrDefault();
            }
            } catch (Exception e) {
                ErrorMessage = e.Message;
                // On failure the list is emptied but DatabaseName keeps its previous value.
                Databases = new ObservableCollection<string>();
            }

            IsLoadingDatabases = false;

            // Asks WPF to re-evaluate CanExecute so the OK button reflects the finished load.
            CommandManager.InvalidateRequerySuggested();            
        }

        #endregion

    }
}
