/*
 * Shows the current database name and offers a command to switch databases. A dialog picks the
 * connection, and if the database, host or port changed, the app starts SwitchDatabase.exe with
 * the connection details as quoted arguments and then shuts itself down.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;

namespace ZenreVex.Config
{
	public class ConfigDatabaseViewModel : ObservableObject
	{
		private string _databaseName;
		private readonly ImportStateProvider _importStateProvider;

		public ConfigDatabaseViewModel()
		{
			_importStateProvider = Workflow.Get<ImportStateProvider>();
			_databaseName = ConfigDbServer.I.DatabaseName;
		}

		public string DatabaseName
		{
			get { return _databaseName; }
			set
			{
				_databaseName = value;
				RaisePropertyChanged(nameof(DatabaseName));
			}
		}

		public System.Windows.Input.ICommand ChangeDatabaseCommand
		{
			get
			{
				// A new command is built on each get, and it can run only while no manual import
				// is running.
				return new RelayCommand(delegate
				{
					DatabaseDialogResult result = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDbServer.I.ServerConnection, DatabaseTypes.TELVAREL3, DatabaseName, false, true, null);
					// A null result counts as no change, and a new user or password alone does not
					// trigger a switch.
					if (result != null && (result.DatabaseName != DatabaseName || result.ServerConnection.Host != ConfigDbServer.I.ServerConnection.Host || result.ServerConnection.Port != ConfigDbServer.I.ServerConnection.Port))
					{
						Process.Start("SwitchDatabase.exe", $"{QuoteArgument(result.ServerConnection.Host)} {QuoteArgument(result.ServerConnection.Port)} {QuoteArgument(result.ServerConnection.User)} {QuoteArgument(result.ServerConnection.Password)} {QuoteArgument(result.DatabaseName)}");
						ApplicationHelper.ShutDown();
					}
				}, () => !_importStateProvider.IsManualImportRunning);
			}
		}

		private static string QuoteArgument(object argument)
		{
			string value = Convert.ToString(argument, CultureInfo.InvariantCulture);
			if (string.IsNullOrEmpty(value))
			{
				return "\"\"";
			}
			if (value.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
			{
				return value;
			}

			// An empty value became "" and a value without whitespace or quotes passed through
			// unchanged. Anything else is quoted: backslashes before a quote are doubled plus one,
			// and trailing backslashes are doubled before the closing quote, so a\"b c\ becomes
			// "a\\\"b c\\".
			StringBuilder builder = new StringBuilder("\"");
			int backslashes = 0;
			foreach (char ch in value)
			{
				if (ch == '\\')
				{
					backslashes++;
					continue;
				}
				if (ch == '"')
				{
					builder.Append('\\', backslashes * 2 + 1);
				}
				else
				{
					builder.Append('\\', backslashes);
				}
				builder.Append(ch);
				backslashes = 0;
			}
			builder.Append('\\', backslashes * 2);
			builder.Append('"');
			return builder.ToString();
		}
	}
}
