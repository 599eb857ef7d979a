/*
 * Builds backup locations under the application base directory. GetBackupFolder makes sure
 * backup/{organizationId} exists, and CreateNewBackupFilePath names a .zip inside it from the
 * current local time.
 */
using System.IO;

namespace Fenbenix.MeuDelivery.FileManager
{
    public class BackupFileManager : FileManagerBase
    {
        public const string BACKUP_FILE_NAME_FORMAT = "yyyyMMdd_HHmmss";

        public string GetBackupFolder(int organizationId)
        {
            string organizationBackupFolder = Path.Combine(_baseFolder, "backup", organizationId.ToString());
            Directory.CreateDirectory(organizationBackupFolder);
            return organizationBackupFolder;
        }

        public string CreateNewBackupFilePath(int organizationId)
        {
            string backupFolder = GetBackupFolder(organizationId);
            // Only a path is built here and no file is created, so the caller must write the
            // archive itself.
            string backupFileName = $"{System.DateTime.Now.ToString(BACKUP_FILE_NAME_FORMAT)}.zip";
            string filePath = Path.Combine(backupFolder, backupFileName);
            return filePath;
        }
    }
}
