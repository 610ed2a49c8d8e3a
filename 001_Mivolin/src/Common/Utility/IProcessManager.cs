/*
 * Contract to check for one or several running processes by name and to start programs.
 */
namespace Mivolin.Common.Utility
{
    public interface IProcessManager
	{
		bool IsProcessRunning(string processName);
		bool IsMoreThanOneProcessRunning(string processName);
		void StartProcess(string fileName);
		void StartProcessWaitForExit(string fileName, string[] arguments);
	}
}
