/*
 * Turns a typed serial into a registration. RegisterCommand is enabled only when the text differs
 * from the stored key, its trimmed form passes IsValidGuid, and no check is running. RegisterAsync
 * then sends a VerifySerialRequest through EncryptedMessageSender. A verified answer saves the
 * key, raises Registered and asks whether to restart.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ClientServerCommon;
using Common;

namespace ZenreVex
{
	public class RegistrationDialogViewModel : ObservableObject
	{
		private Action<Guid> _registered;

		private string _serialKeyStr;

		private string _serial;

		private bool _isVerifyingKey;

		/// <summary>
		/// Starts on the stored serial, which Register refuses to send again.
		/// </summary>
		public RegistrationDialogViewModel()
		{
			_serialKeyStr = SerialKeyProvider.SerialKey?.ToString() ?? string.Empty;
			_serial = _serialKeyStr;
		}

		/// <summary>
		/// Each accessor retries the CompareExchange until no other thread has swapped the delegate
		/// between the read and the write, so concurrent subscriptions are not lost.
		/// </summary>
		public event Action<Guid> Registered
		{
			add
			{
				Action<Guid> action = _registered;
				Action<Guid> action2;
				do
				{
					action2 = action;
					Action<Guid> value2 = (Action<Guid>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref _registered, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<Guid> action = _registered;
				Action<Guid> action2;
				do
				{
					action2 = action;
					Action<Guid> value2 = (Action<Guid>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref _registered, value2, action2);
				}
				while (action != action2);
			}
		}

		public string Serial
		{
			get
			{
				return _serial;
			}
			set
			{
				_serial = value;
				RaisePropertyChanged("Serial");
			}
		}

		public bool IsVerifyingKey
		{
			get
			{
				return _isVerifyingKey;
			}
			set
			{
				_isVerifyingKey = value;
				RaisePropertyChanged("IsVerifyingKey");
			}
		}

		public ICommand RegisterCommand
		{
			get
			{
				// A new command is built on every read. CanExecute compares the untrimmed Serial
				// with the stored key.
				return new RelayCommand(async delegate
				{
					await RegisterAsync();
				}, () => Serial != _serialKeyStr && Serial.Trim().IsValidGuid() && !IsVerifyingKey);
			}
		}

		public ICommand PurchaseCommand => new RelayCommand(delegate
		{
			Process.Start("explorer.exe", LicenseProvider.TrialInfoAnswer?.PurchaseUrl);
		}, () => LicenseProvider.TrialInfoAnswer != null);

		private async Task RegisterAsync()
		{
			if (!Guid.TryParse(Serial.Trim(), out var result))
			{
				return;
			}
			// Setting this makes CanExecute false until the answer arrives, so a second request
			// cannot start in the meantime.
			IsVerifyingKey = true;
			VerifySerialAnswer val = await Workflow.Get<EncryptedMessageSender>().RequestUntilConnectedAsync<VerifySerialAnswer>(new VerifySerialRequest
			{
				Serial = result
			}, null);
			IsVerifyingKey = false;
			// A null or unverified answer leaves the stored key as it was and shows nothing.
			if (val != null && val.IsSerialVerified)
			{
				SerialKeyProvider.SetSerialKey(result);
				this._registered?.Invoke(result);
				// Only Yes starts restartapp.exe and shuts down; other answers keep the app
				// running.
				if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.MainWindow.RegistrationSuccessMsg, false) == MessageBoxResult.Yes)
				{
					Process.Start("restartapp.exe");
					Common.ApplicationHelper.ShutDown();
				}
			}
		}
	}
}
