/*
 * Ends the whole process with exit code -1 if a guarded section runs longer than a given number of
 * milliseconds. Start launches a polling thread with the cancellation token, and Stop cancels it
 * and joins that thread, so the process survives only if Stop comes before the limit. Dispose only
 * frees the token source, so Stop must be called first.
 */
using Logging.Api;
using System;
using System.Reflection;
using System.Threading;

namespace InstallerHelper
{
    class Watchdog_SelfKiller : IDisposable
    {
        public Watchdog_SelfKiller(int countOfMillisecondsThisProcessIsAllowedToRun)
        {
            this.countOfMillisecondsThisProcessIsAllowedToRun = countOfMillisecondsThisProcessIsAllowedToRun;
        }

        public void Dispose()
        {
            this.cancellationTokenSource.Dispose();
        }

        public void Start()
        {
            this.thread = new Thread(new ParameterizedThreadStart(ThreadMain));
            this.thread.Start(this.cancellationTokenSource.Token);
        }

        public void Stop()
        {
            this.cancellationTokenSource.Cancel();
            if (this.thread != null)
            {
                this.thread.Join();
            }
        }

        void ThreadMain(object obj)
        {
            CancellationToken cancellationToken = (CancellationToken)obj;
            DateTime startTime = DateTime.Now;

            // Polls every 250 ms, so Stop blocks up to about that long and the limit is checked at
            // that granularity; with 300000 ms the loop runs about 1200 times.
            while ((DateTime.Now - startTime).TotalMilliseconds < this.countOfMillisecondsThisProcessIsAllowedToRun && false == cancellationToken.IsCancellationRequested)
            {
                Thread.Sleep(250);
            }

            // The condition is checked again because the loop also ends on cancellation.
            if ((DateTime.Now - startTime).TotalMilliseconds >= this.countOfMillisecondsThisProcessIsAllowedToRun && false == cancellationToken.IsCancellationRequested)
            {
                // The watchdog has flagged.
                Logger.Error(string.Format(
                    "The countOfMillisecondsThisProcessIsAllowedToRun {0} have passed. Killing this process.", this.countOfMillisecondsThisProcessIsAllowedToRun));
                Environment.Exit(-1);
            }
        }

        readonly int countOfMillisecondsThisProcessIsAllowedToRun;
        Thread thread;
        readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
