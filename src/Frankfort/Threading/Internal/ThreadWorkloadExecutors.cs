/*
 * Four executor shapes for a single workload item, which differ only in whether they also get its
 * index, an extra argument, or both.
 */
namespace Frankfort.Threading.Internal
{
	public delegate void ThreadWorkloadExecutorArgIndexed<T>(T workload, int workloadIndex, object extraArgument);
	public delegate void ThreadWorkloadExecutorArg<T>(T workload, object extraArgument);
	public delegate void ThreadWorkloadExecutorIndexed<T>(T workload, int workloadIndex);
	public delegate void ThreadWorkloadExecutor<T>(T workload);
}
