/*
 * Reads from a stream with a deadline on each read and copies one stream into another under a byte
 * cap. ReadAsync links a deadline to the caller's token and disposes the input stream when either
 * fires, so a read that ignores the token still ends. It then reports caller cancellation as
 * cancellation and an expired deadline as TimeoutException. CopyAsync calls ReadAsync for every
 * chunk, so the timeout restarts per chunk rather than covering the whole transfer.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Patcher
{
    /// <summary>
    /// Applies per-transfer idle timeouts. HttpClient.Timeout covers the whole
    /// payload request, so it is a cancellation ceiling and not an idle read timeout.
    /// </summary>
    internal static class NetworkTransfer
    {
        internal static async Task<int> ReadAsync(Stream input, byte[] buffer, TimeSpan idleTimeout, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (var deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            using (deadline.Token.Register(() => { try { input.Dispose(); } catch (Exception) { } }))
            {
                deadline.CancelAfter(idleTimeout);
                try
                {
                    var read = await input.ReadAsync(buffer, 0, buffer.Length, deadline.Token).ConfigureAwait(false);
                    // Checked again after a successful read, because either token can fire just as
                    // the read completes; the caller's token takes precedence over the timeout.
                    cancellationToken.ThrowIfCancellationRequested();
                    if (deadline.IsCancellationRequested)
                        throw new TimeoutException("The server stopped sending data.");
                    return read;
                }
                catch (Exception ex)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (deadline.IsCancellationRequested)
                        throw new TimeoutException("The server stopped sending data.", ex);
                    throw;
                }
            }
        }

        internal static async Task CopyAsync(Stream input, Stream output, TimeSpan idleTimeout, CancellationToken cancellationToken, long maximumBytes)
        {
            var buffer = new byte[80 * 1024];
            long received = 0;
            int read;
            while ((read = await ReadAsync(input, buffer, idleTimeout, cancellationToken).ConfigureAwait(false)) > 0)
            {
                received += read;
                // The cap is checked before writing, so output never exceeds maximumBytes: with a
                // cap of 100 and chunks of 80 and 30, the second chunk throws unwritten.
                if (received > maximumBytes)
                    throw new InvalidDataException("The download exceeds the allowed size.");
                await output.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
