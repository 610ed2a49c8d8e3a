/*
 * Contract to start a program, or start it with arguments, wait and get an int back.
 */
namespace Mivolin.Common.Utility
{
    public interface IProcessStarter
    {
        void StartProcess(string filePath);
        int StartProcessWait(string filePath, string arguments);
    }
}
