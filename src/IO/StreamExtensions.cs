/*
 * Copies one stream into another in 64 KB chunks as a Windows Runtime action that reports the
 * running byte total after each write, so callers can refresh progress UI.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Common.IO
{
    public static class StreamExtensions
    {
        const int chunkSize = 64 * 1024;

        /// <summary>
        /// Copies stream to destination stream asynchronoously reporting bytes count, that could be used for UI refreshing.
        /// </summary>
        public static IAsyncActionWithProgress<long> CopyAsync(this Stream sourceStream, Stream destStream)
        {
            // AsyncInfo.Run supplies the cancellation token, which goes to each read and write,
            // and the progress sink; the single buffer is reused for every chunk.
            return AsyncInfo.Run<long>(async (ct, progress) =>
            {
                long totalBytesCopied = 0;
                byte[] chunk = new byte[chunkSize];

                int count;
                // A read of zero bytes ends the loop, and only the bytes actually read are
                // written, so a short last chunk is not padded; reports are cumulative, e.g. 65536
                // then 131072.
                while ((count = await sourceStream.ReadAsync(chunk, 0, chunkSize, ct).ConfigureAwait(false)) > 0)
                {
                    await destStream.WriteAsync(chunk, 0, count, ct).ConfigureAwait(false);

                    totalBytesCopied += count;

                    progress.Report(totalBytesCopied);
                }
            });
        }
    }
}
