/*
 * Starts external programs in two ways: from one command line without waiting, or from a path and
 * arguments while blocking until the exit code is known.
 */
using System.Diagnostics;

namespace Mivolin.Common.Utility
{
    public class ProcessStarter : IProcessStarter
    {
        /// <summary>
        /// The command line names the program first, quoted when it holds spaces, then its
        /// arguments.
        /// </summary>
        public void StartProcess(string filePath)
        {
            var commandLine = filePath.Trim();
            // For "\"C:\A B\x.exe\" /q" the end falls just after the closing quote, giving program
            // C:\A B\x.exe and arguments "/q". For "x.exe /q" the end is the first space. With no
            // space, or with an opening quote never closed (IndexOf -1 plus 1 gives 0), the end
            // becomes the full length and there are no arguments.
            int end = commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) + 1 : commandLine.IndexOf(' ');
            if (end <= 0) end = commandLine.Length;
            var program = commandLine.Substring(0, end).Trim('"');
            // With shell execution off, the file is started directly, so it must be an executable
            // rather than a document opened by association.
            Process.Start(new ProcessStartInfo(program, commandLine.Substring(end).Trim()) { UseShellExecute = false });
        }

        public int StartProcessWait(string filePath, string arguments)
        {
            // Null arguments become an empty string, and the using block releases the process
            // handle only after the exit code has been read.
            using (var process = Process.Start(new ProcessStartInfo(filePath, arguments ?? string.Empty) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
