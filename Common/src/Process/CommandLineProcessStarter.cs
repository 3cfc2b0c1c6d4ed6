using Logging.Api;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Common.Process
{
    /// <summary>
    /// Buffers and options belong to the last process started by this instance. Run one process per
    /// instance at a time, and wait on it with the same instance, because WaitForProcess reads
    /// these buffers.
    /// </summary>
    public class CommandLineProcessStarter
    {
        readonly StandardStreamStyleStringToStringConversion standardStreamStyleStringToStringConversion = new StandardStreamStyleStringToStringConversion();
        StringBuilder stdoutContent = new StringBuilder();
        StringBuilder stderrContent = new StringBuilder();
        CommandLineProcessStarterOptions commandLineProcessStarterOptions;


        /// <summary>
        /// Starts cmd.exe and returns without waiting. Throws ArgumentException unless the command
        /// line begins with "cmd.exe /c". With redirection, output gathers in this instance until
        /// WaitForProcess.
        /// </summary>
        public System.Diagnostics.Process StartCommandLineStartingWithCmdexe(string commandLineStartingWithCmdexe, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            System.Diagnostics.Process process = null;



            // Kept for the data handlers, which read it on other threads.
            this.commandLineProcessStarterOptions = commandLineProcessStarterOptions;


            //
            // We allow command lines with the syntax "cmd.exe /c COMMAND", i.e. only calls through cmd.exe.
            // Not allowed are direct calls of programs (good to catch static code defects).
            // 

            var computer = new CommandLineStartingWithCmdexeComputer(
                commandLineStartingWithCmdexe, commandLineProcessStarterOptions);


            // The comparison is case-sensitive, so "CMD.EXE /c" is rejected.
            if (!computer.StartsWithCmdExeSlashC())
                // Good to catch static code defects, because we never detect static code defects at runtime,
                // if the event of a supposed to be thrown exception is so unlikely.
                throw new ArgumentException(
                    "Command line must start with 'cmd.exe /c'. Given command line is '"
                    + commandLineStartingWithCmdexe
                    + "'.",
                    nameof(commandLineStartingWithCmdexe));

            // Example: "cmd.exe /c dir" gives arguments "/c dir".
            var commandLineArguments = computer.GetCommandLineArguments();
            var commandLineForLogging = computer.GetCommandLineForLogging();


            //
            // Log
            //

            var beginningOfLoggingMessage =
                ">> Starting process" + (!string.IsNullOrEmpty(commandLineForLogging) ? " with command line '" + commandLineForLogging + "'." : ".");
            // With CanLogCommandLine false, the message leaves out the command line.
            Logger.Information(beginningOfLoggingMessage);


            //
            // Set start info
            //

            var processStartInfo = new ProcessStartInfo()
            {
                // Do not use full path "C:\WINDOWS\system32\cmd.exe" here.
                FileName = "cmd.exe",
                Arguments = commandLineArguments,

                // Do not create window and do not use shell, so that started console programs open no window,
                // the environment variables of the current process are kept and the standard streams can be redirected.
                CreateNoWindow = true,
                UseShellExecute = false
            };

            // Runs after the defaults are set, so it can change them. The redirect flags below are
            // applied after it, though.
            if (commandLineProcessStarterOptions.Callback_OverwriteMembersOfProcessStartInfo != null)
                commandLineProcessStarterOptions.Callback_OverwriteMembersOfProcessStartInfo(processStartInfo);


            //
            // Set actions on events
            //

            stdoutContent = new StringBuilder();
            // Fresh buffers per start keep output of an earlier process from mixing in.
            stderrContent = new StringBuilder();

            // With RedirectStandardStreams set, this forces redirection on regardless of the
            // callback. Redirection needs UseShellExecute false.
            if (commandLineProcessStarterOptions.RedirectStandardStreams)
            {
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.RedirectStandardError = true;
            }


            //
            // Start process
            //

            process = new System.Diagnostics.Process()
            {
                StartInfo = processStartInfo
            };

            if (commandLineProcessStarterOptions.RedirectStandardStreams)
            {
                // Handlers must be attached before BeginOutputReadLine, or lines are lost.
                process.OutputDataReceived += OutputDataReceivedHandler;
                process.ErrorDataReceived += ErrorDataReceivedHandler;
            }

            process.Start();


            //
            // Begin reading standard streams asynchronously (after process.Start())
            //

            if (commandLineProcessStarterOptions.RedirectStandardStreams)
            {
                // Only valid after Start. Reading both streams asynchronously keeps the child from
                // blocking on a full pipe.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }


            // The caller owns the process and should pass it to WaitForProcess, which collects the
            // results and closes it.
            return process;
        }

        public System.Diagnostics.Process StartCommandLineStartingWithCmdexe(string commandLineStartingWithCmdexe)
        {
            return StartCommandLineStartingWithCmdexe(commandLineStartingWithCmdexe, new CommandLineProcessStarterOptions());
        }


        /// <summary>
        /// Waits with no timeout. The parameterless WaitForExit also waits for the asynchronous
        /// readers to reach end of stream, so the buffers are complete afterwards.
        /// </summary>
        public ResultOfWaitForProcess WaitForProcess(System.Diagnostics.Process process, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            //
            // Wait for process status exit.
            // Then releases all resources associated with the component. Should be called to save system resources.
            //

            process.WaitForExit();
            // Exit code and buffers are read before Close frees the process resources.
            var resultOfWaitForProcess = new ResultOfWaitForProcess()
            {
                ExitStatus = process.ExitCode,
                StandardOutput = stdoutContent.ToString(),
                StandardError = stderrContent.ToString()
            };
            process.Close();



            var outputIfStreamsRedirected = string.Empty;
            // STDERR is logged in full, and STDOUT is cut.
            if (!string.IsNullOrEmpty(resultOfWaitForProcess.StandardError))
            {
                outputIfStreamsRedirected = "STDERR '" + resultOfWaitForProcess.StandardError + "'.";
            }

            if (!string.IsNullOrEmpty(resultOfWaitForProcess.StandardOutput))
            {
                if (!string.IsNullOrEmpty(outputIfStreamsRedirected))
                    outputIfStreamsRedirected += " ";

                // Prevent too many characters in log.
                var stdoutLimitedCount = ExtractorFromString_Start(resultOfWaitForProcess.StandardOutput, 300);
                // Example: 1000 characters of stdout are logged as the first 300.
                outputIfStreamsRedirected += "STDOUT '" + stdoutLimitedCount + "'.";
            }

            // 0 always counts as success, and options add more. A failing status is only logged
            // and never thrown.
            var additionalSuccessExitStatuses = new List<int> { 0 };
            if (commandLineProcessStarterOptions != null)
                additionalSuccessExitStatuses.AddRange(commandLineProcessStarterOptions.AdditionalSuccessExitStatuses);


            //
            // Log information or error
            //
            if (additionalSuccessExitStatuses.Contains(resultOfWaitForProcess.ExitStatus))
                Logger.Information(
                    $"Process finished and succeeded. Exit status {resultOfWaitForProcess.ExitStatus}. {outputIfStreamsRedirected}");
            else
                Logger.Error(
                    $"Process finished and failed. Exit status {resultOfWaitForProcess.ExitStatus}. {outputIfStreamsRedirected}");


            //
            // Return
            //

            return resultOfWaitForProcess;
        }


        public ResultOfWaitForProcess WaitForProcess(System.Diagnostics.Process process)
        {
            return WaitForProcess(process, new CommandLineProcessStarterOptions());
        }


        /// <summary>
        /// The same options are used for start and wait, so AdditionalSuccessExitStatuses applies.
        /// </summary>
        public ResultOfWaitForProcess RunCommandLineStartingWithCmdexe(string commandLineStartingWithCmdexe, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            var process = StartCommandLineStartingWithCmdexe(commandLineStartingWithCmdexe, commandLineProcessStarterOptions);
            return WaitForProcess(process, commandLineProcessStarterOptions);
        }


        public ResultOfWaitForProcess RunCommandLineStartingWithCmdexe(string commandLineStartingWithCmdexe)
        {
            return RunCommandLineStartingWithCmdexe(commandLineStartingWithCmdexe, new CommandLineProcessStarterOptions());
        }



        /// <summary>
        /// The temporary .bat is deleted when the using block ends, also when starting or waiting
        /// throws.
        /// </summary>
        public ResultOfWaitForProcess RunBatchFileContentWithCmdexe(
            string batchFileContent, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            ResultOfWaitForProcess result = null;

            using (var temporaryFileWithAutoDelete = new TemporaryFileWithAutoDelete(".bat"))
            {
                System.IO.File.WriteAllText(temporaryFileWithAutoDelete.FilePath, batchFileContent);

                //
                // Args to execute file with cmd.exe.
                //
                var cmdExeArgsWithFilePathToCall = "cmd.exe /c call \"" + temporaryFileWithAutoDelete.FilePath + "\"";

                var process = StartCommandLineStartingWithCmdexe(cmdExeArgsWithFilePathToCall, commandLineProcessStarterOptions);
                result = WaitForProcess(process, commandLineProcessStarterOptions);
            }

            return result;
        }

        /// <summary>
        /// Returns without waiting. The script deletes its own file.
        /// </summary>
        public System.Diagnostics.Process StartBatchFileContentWithCmdexe(
            string batchFileContent, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            // Write temp file
            var tempFilePath = new TempFilePath().CreateTempFilePath(".bat");
            // The appended lines make the batch delete itself (%~f0 is its full path) and exit.
            // Content that exits earlier skips them and leaves the file.
            System.IO.File.WriteAllText(tempFilePath, batchFileContent + Environment.NewLine + "del \"%~f0\" & exit" + Environment.NewLine);


            // Run
            var cmdExeArgsWithFilePathToCall = "cmd.exe /c \"" + tempFilePath + "\"";

            // Return process
            return StartCommandLineStartingWithCmdexe(cmdExeArgsWithFilePathToCall, commandLineProcessStarterOptions);
        }


        public ResultOfWaitForProcess RunBatchFileContentWithCmdexe(
            string batchFileContent)
        {
            return RunBatchFileContentWithCmdexe(batchFileContent, new CommandLineProcessStarterOptions());
        }


        /// <summary>
        /// Returns at most count leading characters.
        /// </summary>
        string ExtractorFromString_Start(string text, int count)
        {
            if (count >= text.Length)
                return text;
            return text.Substring(0, count);
        }


        /// <summary>
        /// Called once per line on a pool thread, with the line break stripped, so it is added
        /// back. Null Data marks end of stream. Exceptions are logged so a bad line does not escape
        /// on that thread.
        /// </summary>
        void OutputDataReceivedHandler(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (e.Data != null)
                {
                    stdoutContent.Append(
                        standardStreamStyleStringToStringConversion.StandardStreamStyleStringToString(e.Data)
                        + Environment.NewLine);

                    // Also echoes the converted line to this process's own console.
                    if (commandLineProcessStarterOptions.WhenRedirectingStandardStreams_AlsoWriteToPreviousStandardStreams)
                    {
                        Console.Out.WriteLine(standardStreamStyleStringToStringConversion.StandardStreamStyleStringToString(e.Data));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        /// <summary>
        /// Same as the stdout handler, for stderr.
        /// </summary>
        void ErrorDataReceivedHandler(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (e.Data != null)
                {
                    stderrContent.Append(
                        standardStreamStyleStringToStringConversion.StandardStreamStyleStringToString(e.Data)
                        + Environment.NewLine);

                    if (commandLineProcessStarterOptions.WhenRedirectingStandardStreams_AlsoWriteToPreviousStandardStreams)
                    {
                        Console.Error.WriteLine(standardStreamStyleStringToStringConversion.StandardStreamStyleStringToString(e.Data));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }



    /// <summary>
    /// Turns a line that arrived as UTF-16 bytes, one byte per char, back into text.
    /// </summary>
    class StandardStreamStyleStringToStringConversion
    {
        public string StandardStreamStyleStringToString(string textAsStandardStreamStyleString)
        {
            // In .NET empty strings return null or empty string. "\0" when redirecting standard streams happens for processes
            // which do not write anything (can happen for gpupdate, certutil --publish).
            // Therefore we return a possibly better parsable empty string when empty or "\0" was returned.
            if (string.IsNullOrEmpty(textAsStandardStreamStyleString))
                return string.Empty;
            if (textAsStandardStreamStyleString == "\0")
                return string.Empty;
            // A single char cannot hold a UTF-16 byte pair.
            if (textAsStandardStreamStyleString.Length == 1)
                return textAsStandardStreamStyleString;


            // In .NET empty chars are represented as '\0' when starting a process with redirect...
            var areOnlyEvenCharsBackslashZero = AreOnlyEvenCharsBackslashZero(textAsStandardStreamStyleString);


            var convertedResult = textAsStandardStreamStyleString;
            // Even length is needed so the bytes pair up. Example: "h\0o\0" gives 4 bytes, decoded
            // as UTF-16LE to "ho".
            if (areOnlyEvenCharsBackslashZero && (textAsStandardStreamStyleString.Length % 2) == 0)
            {
                var bytesList = new List<Byte>(textAsStandardStreamStyleString.Length - 2);
                foreach (char ch in textAsStandardStreamStyleString)
                {
                    // The cast keeps only the low byte of each char.
                    bytesList.Add((Byte)ch);
                }
                convertedResult = Encoding.Unicode.GetString(bytesList.ToArray());
            }

            return convertedResult;
        }


        /// <summary>
        /// Whether every second UTF-16 character equals '\0'. E.g. {'h';'\0';'o';'\0'}, but not {'h';'\0';'o';'\0';'m'}.
        ///
        /// Remark: It may seem strange that '\0' can be part of text which is returned by the standard streams. But at
        /// least when stdout/stderr are redirected, this happens.
        /// </summary>
        bool AreOnlyEvenCharsBackslashZero(string textAsStandardStreamStyleString)
        {
            if (textAsStandardStreamStyleString.Length < 2)
                return false;

            var areOnlyEvenCharsBackslashZero = true;
            // Only the first 10 characters are checked, so longer text counts as UTF-16 when its
            // start matches.
            for (int i = 0, iMax = textAsStandardStreamStyleString.Length > 10 ? 10 : textAsStandardStreamStyleString.Length; i < iMax; i++)
            {
                if ((i % 2) == 0 && textAsStandardStreamStyleString[i] == '\0')
                {
                    areOnlyEvenCharsBackslashZero = false;
                    break;
                }
                if ((i % 2) == 1 && textAsStandardStreamStyleString[i] != '\0')
                {
                    areOnlyEvenCharsBackslashZero = false;
                    break;
                }
            }

            return areOnlyEvenCharsBackslashZero;
        }
    }



    /// <summary>
    /// Validates a "cmd.exe /c ..." command line and derives the arguments and the logged text.
    /// </summary>
    class CommandLineStartingWithCmdexeComputer
    {
        readonly string commandLineStartingWithCmdexe;
        readonly CommandLineProcessStarterOptions commandLineProcessStarterOptions;
        public const string CmdExeSlashC = "cmd.exe /c";
        public const string CmdExe = "cmd.exe";


        public CommandLineStartingWithCmdexeComputer(string commandLineStartingWithCmdexe, CommandLineProcessStarterOptions commandLineProcessStarterOptions)
        {
            // Remark: To set the command line starting with "cmd.exe" at call sites, would be less readable, less elegant and not easier at call sites.
            this.commandLineStartingWithCmdexe = commandLineStartingWithCmdexe;
            this.commandLineProcessStarterOptions = commandLineProcessStarterOptions;
        }


        public bool StartsWithCmdExeSlashC()
        {
            return commandLineStartingWithCmdexe.StartsWith(CmdExeSlashC);
        }


        public string GetCommandLineArguments()
        {
            // Drops only "cmd.exe", so "/c" stays in the arguments.
            return commandLineStartingWithCmdexe.Substring(CmdExe.Length).TrimStart();
        }


        public string GetCommandLineForLogging()
        {
            if (!commandLineProcessStarterOptions.CanLogCommandLine)
                return string.Empty;

            // Options' logging text, when set, is logged instead of the real command line.
            return commandLineProcessStarterOptions.CommandLineStartingWithCmdexe_ForLogging ?? commandLineStartingWithCmdexe;
        }
    }


    // https://stackoverflow.com/a/3518724
    class TemporaryFileWithAutoDelete : IDisposable
    {
        private readonly string extension;


        /// <summary>
        /// Only reserves a unique path, and the caller creates the file. The extension must be "."
        /// plus at least one character, else ArgumentException.
        /// </summary>
        public TemporaryFileWithAutoDelete(string extension)
        {
            if (extension == null || extension.Length < 2 || !extension.StartsWith("."))
            {
                // Good to catch static code defects, because otherwise it may not be noticed in tests,
                // because this path only will not be hit in automated tests.
                throw new ArgumentException(
                    "Extension must start with '.'. Given extension '" + extension + "'.",
                    nameof(extension));
            }

            this.extension = extension;

            FilePath = new TempFilePath().CreateTempFilePath(this.extension);
        }


        /// <summary>
        /// Deletes the file when Dispose was never called.
        /// </summary>
        ~TemporaryFileWithAutoDelete()
        {
            // https://stackoverflow.com/a/3518724: "Calling Dispose(false) is optimal in terms of
            // readability and maintainability."
            Dispose(false);
        }


        public string FilePath { get; }




        void DeleteFile()
        {
            if (FilePath != null && File.Exists(FilePath))
                File.Delete(FilePath);
        }




        #region IDisposable Support
        // https://docs.microsoft.com/en-us/dotnet/api/system.idisposable
        // https://stackoverflow.com/a/3518724

        private bool disposedValue = false;


        // Implement IDisposable.
        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose, or the finalizer after Dispose, do nothing.
            if (!disposedValue)
            {
                try
                {
                    // Delete errors are swallowed so Dispose and the finalizer never throw, and
                    // the file may then remain.
                    DeleteFile();
                }
                catch
                {
                }

                disposedValue = true;
            }
        }


        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);

            // The file is already gone, so finalization is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }


    class TempFilePath
    {
        public string CreateTempFilePath(string extension)
        {
            // A GUID name in the user's temp folder avoids clashes. The file itself is not created
            // here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
        }
    }



    /// <summary>
    /// Defaults: redirect on, command line logged, only exit status 0 is success.
    /// </summary>
    public class CommandLineProcessStarterOptions
    {
        public List<int> AdditionalSuccessExitStatuses = new List<int>();
        public bool CanLogCommandLine = true;
        public string CommandLineStartingWithCmdexe_ForLogging;
        /// <summary>
        /// Makes interaction with elevated cmd.exe windows easier when developing.
        /// </summary>
        public bool WhenRedirectingStandardStreams_AlsoWriteToPreviousStandardStreams = false;
        public bool RedirectStandardStreams = true;
        /// <summary>
        /// Runs on the built start info before Start.
        /// </summary>
        public Action<ProcessStartInfo> Callback_OverwriteMembersOfProcessStartInfo = null;
    }

    /// <summary>
    /// With redirection off, StandardOutput and StandardError are empty strings.
    /// </summary>
    public class ResultOfWaitForProcess
    {
        public int ExitStatus;
        public string StandardOutput;
        public string StandardError;
    }
}
