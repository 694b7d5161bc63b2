/*
 * Wraps a value of type T with a checked flag whose setter raises IsCheckedChanged only when the
 * flag actually changes.
 */
namespace ZenreVex.Common
{
	public class CheckableItem<T>
	{
		public event System.Action<CheckableItem<T>> IsCheckedChanged;

		private bool _isChecked;

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if (_isChecked != value)
				{
					_isChecked = value;
					IsCheckedChanged?.Invoke(this);
				}
			}
		}

		public T Item { get; set; }
	}
}
