/*
 * Describes one graph line marker: a brush kept as a string, a name, and an active flag that
 * notifies bindings.
 */
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
	public class GraphLineMarker : ObservableObject
	{
		public string Brush { get; set; }
		public string Name { get; set; }
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				_isActive = value;
				// The notification is raised on every set, even when the value is unchanged.
				RaisePropertyChanged("IsActive");
			}
		}

		private bool _isActive = false;
	}
}
