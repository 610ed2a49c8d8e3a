/*
 * Contract for the file system work the program needs: creating and deleting folders and files,
 * moving files, locking a file through a FileStream that UnLockFile takes back, listing files by
 * pattern and making a temporary directory.
 */
using System.IO;

namespace Mivolin.Common.IO
{
    public interface IFileManager
    {
        void DeleteFolder(string folderToDelete, bool recusive);
        void CreateFolder(string folderPath);
        void DeleteFile(string filename);
        void CreateFile(string filename, string text);
        void MoveFile(string filename, string newFileName);
        FileStream LockFile(string filePath);
        void UnLockFile(FileStream stream);
        void DeleteFileRetryEnabled(string filename, int numberOfSecondsToRetryFor);
        FileInfo[] GetFiles(string directory, string searchPattern);

        DirectoryInfo CreateTemporaryDirectory();
    }
}
