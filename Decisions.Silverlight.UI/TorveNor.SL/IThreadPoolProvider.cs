namespace TorveNor.SL
{
	/// <summary>Gives the application's shared thread pool.</summary>
	public interface IThreadPoolProvider
	{
		IThreadPool ThreadPool { get; }
	}
}
