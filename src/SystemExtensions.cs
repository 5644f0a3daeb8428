/*
 * Lets a wait handle be awaited by blocking a thread-pool thread until it is signalled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Common
{
    public static class SystemExtensions
    {
        public static Task WaitOneAsync(this WaitHandle wh, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                // Cancellation is checked between 50 ms waits and surfaces as
                // OperationCanceledException.
                while (!wh.WaitOne(50))
                {
                    ct.ThrowIfCancellationRequested();
                }
            });
        }

        public static Task WaitOneAsync(this WaitHandle wh)
        {
            return Task.Run(() => wh.WaitOne());
        }
    }
}
