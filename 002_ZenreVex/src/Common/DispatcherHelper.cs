using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common
{
	public class DispatcherHelper
	{
        /// <summary>
        /// Captured once when the type initializes; if no application exists then, it stays null
        /// and every call below does nothing.
        /// </summary>
        public static Dispatcher Dispatcher = Application.Current?.Dispatcher;

		/// <summary>
		/// Запускает переданный метод в основном потоке не дожидаясь окончания его выполнения в основном потоке
		/// </summary>
		/// <param name="action"></param>
		/// <param name="priority"></param>
		/// <returns></returns>
		public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			var dispatcher = Dispatcher;
			return dispatcher?.BeginInvoke(priority, action);
		}

		/// <summary>
		/// Запускает переданный метод в основном потоке, если вызывается не из основного
		/// </summary>
		/// <param name="action">Метод, который будет запущен в основном потоке</param>
		/// <param name="priority">Приоритет запуска</param>
		/// <returns></returns>
		public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			// On the dispatcher thread the action runs synchronously and null is returned;
			// elsewhere it is queued and the operation is returned.
			if (Dispatcher?.Thread == Thread.CurrentThread)
			{
				action();
			}
			else
			{
				return Dispatcher?.BeginInvoke(priority, action);
			}

			return null;
		}

		public static bool IsMainThread()
		{
			// Returns false when there is no dispatcher, because null never equals the current
			// thread.
			return Dispatcher?.Thread == Thread.CurrentThread;
		}
	}
}
