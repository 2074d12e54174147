/*
 * Contracts for threaded work: an object that runs and aborts its own work, and callbacks for
 * finished workloads, dispatches and pool events.
 */
namespace Frankfort.Threading
{
	public interface IThreadWorkerObject
	{
		void ExecuteThreadedWork();
		void AbortThreadedWork();
	}

	public delegate void MultithreadedWorkloadComplete<T>(T[] workLoad);
	/// <summary>
	/// Receives the whole array together with the first and last indexes of the slice that just
	/// finished.
	/// </summary>
	public delegate void MultithreadedWorkloadPackageComplete<T>(T[] workLoad, int firstIndex, int lastIndex);
	public delegate void ThreadDispatchDelegate();
	public delegate void ThreadDispatchDelegateArg(object arg);
	public delegate object ThreadDispatchDelegateArgReturn(object arg);
	public delegate object ThreadDispatchDelegateReturn();
	public delegate void ThreadPoolSchedulerEvent(IThreadWorkerObject[] finishedObjects);
	public delegate void ThreadedWorkCompleteEvent(IThreadWorkerObject finishedObject);
}
