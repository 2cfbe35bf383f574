using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace TorveNor.SL
{
	/// <summary>
	/// Runs work on background threads and brings results back to the UI thread (the application's dispatcher).
	/// </summary>
	public static class SilverDispatcher
	{
		static Dispatcher UIDispatcher => Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;

		public static bool IsOnUIThread => UIDispatcher.CheckAccess();

		public static void StartThread(Action action) => ThreadPool.QueueUserWorkItem(_ => action());

		public static void StartThread<T>(Action<T> action, T arg) => StartThread(() => action(arg));

		public static void StartThread<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2) => StartThread(() => action(arg1, arg2));

		/// <summary>Like StartThread, but an exception of the work is shown to the user instead of ending the process.</summary>
		public static void StartSafeThread(Action action) => StartThread(() =>
		{
			try { action(); }
			catch (Exception ex) { SilverErrorPopup.ShowExeption(ex.Message, ex); }
		});

		public static void StartSafeThread<T>(Action<T> action, T arg) => StartSafeThread(() => action(arg));

		/// <summary>Runs the action on the UI thread and waits for it.</summary>
		public static void Send(Action action)
		{
			if (IsOnUIThread) action();
			else UIDispatcher.Invoke(action);
		}

		public static void Send<T>(Action<T> action, T arg) => Send(() => action(arg));

		public static void Send<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2) => Send(() => action(arg1, arg2));

		/// <summary>Queues the action on the dispatcher of the given element.</summary>
		public static void BeginInvoke(DispatcherObject obj, Action action) => obj.Dispatcher.BeginInvoke(action);
	}
}
