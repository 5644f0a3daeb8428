/*
 * Tests two async helpers. One waits on a wait handle without blocking and ends when the handle is
 * set or the token is cancelled. The other copies a stream and reports running byte totals to
 * every attached progress handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Foundation;
using Common.IO;
using Xunit;

namespace Common.Tests
{
    public class AsyncTests
    {
        [Fact]
        public async Task WaitOneAsyncEndsOnSetOrCancel()
        {
            using (var handle = new ManualResetEvent(false))
            {
                var wait = handle.WaitOneAsync(CancellationToken.None);
                Assert.False(wait.IsCompleted);
                handle.Set();
                // The 10-second bound makes a wait that never completes fail the test instead of
                // hanging it.
                await wait.WaitAsync(TimeSpan.FromSeconds(10));

                handle.Reset();
                // The token is already cancelled, so the wait ends with cancellation even though
                // the handle is unset after Reset.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => handle.WaitOneAsync(new CancellationToken(true)));
            }
        }

        /// <summary>
        /// Reads at most 40000 bytes at a time, each completing later, as a file or network stream
        /// does; the first waits for the gate so handlers can be attached before any report.
        /// </summary>
        class SlowStream : MemoryStream
        {
            Task gate;

            public SlowStream(byte[] data, Task gate) : base(data)
            {
                this.gate = gate;
            }

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
            {
                await gate;
                await Task.Yield();
                // With 100000 bytes, the reads return 40000, 40000 and 20000 bytes, then 0 at the
                // end.
                return Read(buffer, offset, Math.Min(count, 40000));
            }
        }

        [Fact]
        public async Task CopyAsyncReportsRunningTotals()
        {
            var data = new byte[100000];
            new Random(1).NextBytes(data);
            var dest = new MemoryStream();
            var first = new List<long>();
            var second = new List<long>();

            var gate = new TaskCompletionSource<bool>();

            // Both handlers are attached before the gate opens, so each one sees every report. The
            // locks keep the list adds from overlapping if reports arrive on other threads.
            var copy = new SlowStream(data, gate.Task).CopyAsync(dest)
                .OnProgress((op, total) => { lock (first) first.Add(total); })
                .OnProgress((op, total) => { lock (second) second.Add(total); });
            gate.SetResult(true);
            await copy;

            Assert.Equal(data, dest.ToArray());
            // The totals are cumulative: 40000, then 40000 + 40000, then 80000 + 20000.
            Assert.Equal(new long[] { 40000, 80000, 100000 }, first);
            Assert.Equal(first, second);
        }
    }
}
