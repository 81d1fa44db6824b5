// Stands in for TaskEx of the package Microsoft.Bcl.Async, which the NuGet registry here does not serve.
 namespace System.Threading.Tasks { public static class TaskEx {
/// <summary>
/// Runs function on the thread pool; hands on to Task.Run
/// </summary>
public static Task<T> Run<T>(Func<Task<T>> function, CancellationToken cancellationToken = default) {
	return Task.Run(function, cancellationToken);
}
}}
