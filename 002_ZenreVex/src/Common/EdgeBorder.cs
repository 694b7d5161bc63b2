/*
 * A content control with a bindable IsLocked flag, false by default, and a command that opens a
 * purchase page in the browser. It uses the English page when the configured language is English
 * and the other page otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenreVex.Config;
using Common;

namespace ZenreVex.Common
{
	public class EdgeBorder : ContentControl
	{
		public static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register("IsLocked", typeof(bool), typeof(EdgeBorder), new PropertyMetadata(false));

		public bool IsLocked
		{
			get { return (bool)GetValue(IsLockedProperty); }
			set { SetValue(IsLockedProperty, value); }
		}

		public ICommand PurchaseCommand
		{
			get
			{
				return new RelayCommand(()=> WebBrowserHelper.OpenUrl(ConfigLanguage.I.Language == IO.Hand.Languages.English ? "http://www.calsalia.com/processing?id=4" : "http://www.calsalia.com/ru/processing?id=4", LogSessions.Main)); ;
			}
		}

	}
}
