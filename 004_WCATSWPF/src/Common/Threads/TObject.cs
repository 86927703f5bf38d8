using System.Threading;

namespace WCATSWPF.Common.Threads
{
    /// <summary>
    /// Stop flag of a running job: the job calls Try between its steps and ends with an
    /// OperationCanceledException once Stop has been called; awaited work takes the token of
    /// CancellationTokenSource.
    /// </summary>
    public class TObject
    {
        public CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        public void Try()
        {
            CancellationTokenSource.Token.ThrowIfCancellationRequested();
        }

        public void Stop()
        {
            CancellationTokenSource.Cancel();
        }
    }
}
