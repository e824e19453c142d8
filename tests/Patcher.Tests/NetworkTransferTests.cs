/*
 * Checks NetworkTransfer.CopyAsync, which copies a stream under a byte cap, an idle timeout and
 * the caller's token. Going over the cap throws InvalidDataException, and a read that stays idle
 * throws TimeoutException. Cancellation by the caller still surfaces as cancellation.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Patcher.Tests
{
    public class NetworkTransferTests
    {
        private static readonly TimeSpan Idle = TimeSpan.FromSeconds(10);

        [Fact]
        public async Task CopyAsyncCopiesTheStream()
        {
            // 200 KiB of seeded random bytes are copied with a cap equal to their length, so a cap
            // that is exactly met must pass unchanged.
            var data = new byte[200 * 1024];
            new Random(1).NextBytes(data);
            var output = new MemoryStream();

            await NetworkTransfer.CopyAsync(new MemoryStream(data), output, Idle, CancellationToken.None, data.Length);

            Assert.Equal(data, output.ToArray());
        }

        [Fact]
        public async Task CopyAsyncRefusesMoreThanMaximumBytes()
        {
            var output = new MemoryStream();

            await Assert.ThrowsAsync<InvalidDataException>(() =>
                NetworkTransfer.CopyAsync(new MemoryStream(new byte[200 * 1024]), output, Idle, CancellationToken.None, 100 * 1024));

            // Some bytes are written before the refusal, but no more than the 100 KiB cap.
            Assert.InRange(output.Length, 1, 100 * 1024);
        }

        [Fact]
        public async Task StalledStreamTimesOutButCallerCancellationStaysCancellation()
        {
            // The server end of the pipe never writes and stays open, so reads on the client end
            // block instead of ending.
            using (var server = new AnonymousPipeServerStream(PipeDirection.Out))
            using (var stalled = new AnonymousPipeClientStream(PipeDirection.In, server.ClientSafePipeHandle))
                await Assert.ThrowsAsync<TimeoutException>(() =>
                    NetworkTransfer.CopyAsync(stalled, new MemoryStream(), TimeSpan.FromMilliseconds(200), CancellationToken.None, 1024));

            using (var server = new AnonymousPipeServerStream(PipeDirection.Out))
            using (var stalled = new AnonymousPipeClientStream(PipeDirection.In, server.ClientSafePipeHandle))
            using (var caller = new CancellationTokenSource(TimeSpan.FromMilliseconds(200)))
            {
                // ThrowsAny also accepts TaskCanceledException. The idle limit is 10 s here, so
                // the 200 ms token fires first and must not be reported as a timeout.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
                    NetworkTransfer.CopyAsync(stalled, new MemoryStream(), Idle, caller.Token, 1024));
            }
        }
    }
}
