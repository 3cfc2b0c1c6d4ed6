namespace Common.Process
{
    public class ProcessKiller
    {
        /// <summary>
        /// Ends every process of that image file name and its child processes, with taskkill.
        /// </summary>
        public ResultOfWaitForProcess KillProcessTree_UsingTaskkillexe(string process_FileName)
        {
            return new CommandLineProcessStarter().RunCommandLineStartingWithCmdexe("cmd.exe /c taskkill /F /T /IM \"" + process_FileName + "\"");
        }
    }
}
