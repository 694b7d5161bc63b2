/*
 * Edits the host, port, user and password of a ServerConnection for a view, copying them in with
 * SetModel and back with GetModel. ConnectCommand is enabled only when all four are filled and the
 * port is nonzero. It runs TryConnect on a worker task, reports the outcome through IsConnected,
 * IsConnecting and ErrorMsg, and raises Connected on success.
 */
using Common;
using Npgsql;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenreVex.Database
{
	public class ServerConnectionViewModel : ViewModelBase<ServerConnection>
	{
		public ServerConnectionViewModel(ServerConnection model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
			// The empty handler lets Connected() be invoked without a null check.
			Connected += () => { };
		}

		public override void SetModel(ServerConnection model)
		{
			Host = model.Host;
			Port = model.Port;
			Username = model.User;
			Password = model.Password;
		}

		public override ServerConnection GetModel(ServerConnection model)
		{
			model.Host = Host;
			model.Port = Port;
			model.User = Username;
			model.Password = Password;

			return model;
		}

		public event Action Connected;

		bool isConnected;
		public bool IsConnected
		{
			get { return isConnected; }
			set { isConnected = value; RaisePropertyChanged(nameof(IsConnected)); }
		}

		string errorMsg;
		public string ErrorMsg
		{
			get { return errorMsg; }
			set { errorMsg = value; RaisePropertyChanged(nameof(ErrorMsg)); }
		}

		string host;
		public string Host
		{
			get { return host; }
			set { host = value; RaisePropertyChanged(nameof(Host)); }
		}

		int port;
		public int Port
		{
			get { return port; }
			set { port = value; RaisePropertyChanged(nameof(Port)); }
		}

		string username;
		public string Username
		{
			get { return username; }
			set { username = value; RaisePropertyChanged(nameof(Username)); }
		}

		string password;
		public string Password { get { return password; } set { password = value; RaisePropertyChanged(nameof(Password)); } }

		bool isConnecting;
		public bool IsConnecting { get { return isConnecting; } set { isConnecting = value; RaisePropertyChanged(nameof(IsConnecting)); } }

		/// <summary>
		/// Each read of this property builds a new RelayCommand.
		/// </summary>
		public ICommand ConnectCommand => new RelayCommand(
			async () =>
			{
				try
				{
					IsConnecting = true;
					// TryConnect either returns true or throws, so failures reach the catch block
					// rather than a false result.
					var result = await Task.Factory.StartNew(TryConnect);
					IsConnected = result;
					IsConnecting = false;
					ErrorMsg = null;
					if (IsConnected)
						Connected();
				}
				catch (Exception e)
				{
					IsConnected = false;
					IsConnecting = false;
					// The exception message is exposed for the view to show.
					ErrorMsg = e.Message;
				}
			},
			() => !string.IsNullOrWhiteSpace(Host) && Port != default &&
				!string.IsNullOrWhiteSpace(Password) &&
				!string.IsNullOrWhiteSpace(Username));

		public bool TryConnect()
		{
			// The connection is built from the current field values, opened and disposed right
			// away, so it only tests reachability and credentials.
			using (NpgsqlConnection conn = GetModel().Open())
			{
				return true;
			}
		}
	}
}
