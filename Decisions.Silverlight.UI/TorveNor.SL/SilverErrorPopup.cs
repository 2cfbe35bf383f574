using System;
using System.Windows;

namespace TorveNor.SL
{
	/// <summary>Shows an error to the user (on the UI thread) and logs it.</summary>
	public static class SilverErrorPopup
	{
		static readonly Log log = new Log(typeof(SilverErrorPopup));

		public static void ShowException(string title, string message, Exception ex)
		{
			log.LogError(ex, message);
			SilverDispatcher.Send(() => MessageBox.Show(message + Environment.NewLine + ex, title, MessageBoxButton.OK, MessageBoxImage.Error));
		}

		public static void ShowExeption(string message, Exception ex) => ShowException("Error", message, ex);

		public static void ShowExeption(Exception ex) => ShowException("Error", ex.Message, ex);
	}
}
