/*
 * Runs a delegate on a background thread, handing it the token given at construction together with
 * an optional object in one CancellationTokenAndObject argument; EndStop then joins that thread.
 */
using Logging.Api;
using System.Reflection;
using System.Threading;

namespace Common.Thread
{
    // https://www.red-gate.com/simple-talk/dotnet/net-framework/advanced-multithreading-with-net-part-one/

    public class ThreadStarter
    {
        readonly ParameterizedThreadStart parameterizedThreadStart;
        readonly CancellationToken cancellationToken;
        readonly string name;
        System.Threading.Thread thread;


        public ThreadStarter(ParameterizedThreadStart parameterizedThreadStart, CancellationToken cancellationToken, string name = "")
        {
            this.parameterizedThreadStart = parameterizedThreadStart;
            this.cancellationToken = cancellationToken;
            this.name = name;
        }


        public void Start(object obj = null)
        {
            Logger.Debug(">>");

            thread = new System.Threading.Thread(parameterizedThreadStart);
            // A background thread does not keep the process alive once all foreground threads have
            // ended.
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start(new CancellationTokenAndObject() { CancellationToken = cancellationToken, Obj = obj });
        }


        public void EndStop()
        {
            Logger.Debug(">>");
            // Join blocks until the delegate returns, so the delegate must watch the token itself
            // to stop; Start must come first, since thread is set only there.
            thread.Join();
            Logger.Debug("<<");
        }


        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    public class CancellationTokenAndObject
    {
        public CancellationToken CancellationToken;
        public object Obj;
    }
}
