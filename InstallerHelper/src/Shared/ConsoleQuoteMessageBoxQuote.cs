/*
 * Shows a warning or error on standard error for console use, keeps it on screen for three seconds
 * by blocking the thread, then logs it; nothing waits for user input.
 */
using System;
using Logging.Api;
using System.Reflection;

namespace Shared
{
    class ConsoleQuoteMessageBoxQuote
    {
        public void ShowWarning_DoNotWait(string text)
        {
            Console.Error.WriteLine(text);

            System.Threading.Thread.Sleep(3000);

            Logger.Warning("<< '" + text + "'");
        }
        public void ShowError_DoNotWait(string text)
        {
            Console.Error.WriteLine(text);

            System.Threading.Thread.Sleep(3000);

            Logger.Error("<< '" + text + "'");
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
