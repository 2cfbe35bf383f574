using System;
using System.ComponentModel;

namespace TorveNor.SL
{
	/// <summary>Runs work off the UI thread and reports its end (with any error) to a callback.</summary>
	public interface IThreadPool
	{
		void RunAsync(Action work, Action<RunWorkerCompletedEventArgs> completed);
	}
}
