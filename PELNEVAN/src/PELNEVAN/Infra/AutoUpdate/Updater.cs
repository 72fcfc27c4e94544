/*
 * Brings the files in an application folder up to date with a version description from a web
 * service. For each listed file it resolves a path inside the folder and compares MD5 hashes.
 * Changed or missing files are downloaded into a GUID-named staging folder and their hashes are
 * checked. The installed copies about to be replaced are backed up under Backup, and then the
 * downloads are copied over them. A copy that fails with an IOException can fall back to renaming
 * the destination to a numbered .bak name; Start and each successful update delete those renamed
 * files. Progress goes to StatusChanged subscribers and, when WriteLog is on, to an appended log
 * file; otherwise it goes to Debug output, which the DEBUG symbol defined here keeps compiled in.
 */
#define DEBUG

using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Security.AccessControl;

namespace PELNEVAN.Infra.AutoUpdate
{
    public class Updater : IDisposable
    {
        #region Event

        /// <summary>
        /// Raised synchronously on the caller's thread. Messages are plain text, and on failure
        /// they include the full exception text.
        /// </summary>
        public event System.EventHandler<StatusEventArgs> StatusChanged;

        #endregion

        /// <summary>
        /// GetNextAvailableName appends this suffix to renamed destination files, and
        /// RemoveBackupFiles deletes top-level files in dirPath that end with it.
        /// </summary>
        private string bakupExtension = ".bak";

        private string dirPath = null;
        private string appPath = null;

        private string productVersion = null;

        /// <summary>
        /// A timestamped subfolder of baseBackupDirPath, set for each update before CreateBackup
        /// reads it.
        /// </summary>
        private string backupDirPath = null;
        /// <summary>
        /// The Backup folder inside dirPath. It is emptied at the start of every update and removed
        /// at the end unless a failed copy left keepBackup set.
        /// </summary>
        private string baseBackupDirPath = null;
        private bool disposed = false;
        /// <summary>
        /// Set by Start so that every later call to Start returns at once.
        /// </summary>
        private bool inited = false;

        public string DatetimeFormat { get { return datetimeFormat; } set { datetimeFormat = value; } }
        /// <summary>
        /// Used by WriteToLog for the line prefix; a null or empty value drops the timestamp.
        /// </summary>
        private string datetimeFormat = "dd-MMM-yyyy HH:mm:ss";

        public bool WriteLog { get { return writeLog; } set { writeLog = value; } }
        private bool writeLog = false;

        /// <summary>
        /// A value with no backslash counts as a bare file name and is resolved inside dirPath, so
        /// the default ends up in the application folder; a value containing a backslash is used
        /// unchanged.
        /// </summary>
        public string LogPath { get { if (!string.IsNullOrEmpty(logPath) && logPath.IndexOf("\\") == -1) { return System.IO.Path.Combine(dirPath, logPath); } else { return logPath; } } set { logPath = value; } }
        private string logPath = "update.log";

        /// <summary>
        /// Filled by CheckFileInDir through PrepareFilesToCopy. The public DoUpdate builds its own
        /// local list of files to back up instead.
        /// </summary>
        private List<FileInfo> filesToCopy = new List<FileInfo>();
        private List<FileInfo> filesToBackup = new List<FileInfo>();

        /// <summary>
        /// Only stores the paths; nothing touches the disk until Start or DoUpdate runs.
        /// </summary>
        public Updater(string directory, string applicationMainModule)
        {
            dirPath = directory;
            appPath = applicationMainModule;
            baseBackupDirPath = Path.Combine(dirPath, "Backup");
        }

        /// <summary>
        /// Deletes renamed .bak files left in dirPath by earlier fallback copies, then reports
        /// status. The inited flag limits this to the first call.
        /// </summary>
        public void Start()
        {
            if (inited) return;
            inited = true;

            RemoveBackupFiles();

            RaiseStatusChanged("File system watcher created for directory -> " + dirPath);
        }

        /// <summary>
        /// The steps run in order: clear Backup, recreate it, create the staging folder, download
        /// and verify the changed files, back up the installed copies, copy the staged files in,
        /// and delete the .bak files. Every exception is caught here and reported, not rethrown.
        /// For example, if two of five listed files differ by hash, two files are staged, backed up
        /// and copied.
        /// </summary>
        public void DoUpdate(PELNEVAN.CS.UI.CodeSearchWS.VersionInfo ui)
        {
            // The GUID gives the staging folder under dirPath a unique name, so it cannot clash
            // with an existing folder.
            Guid guid = Guid.NewGuid();
            DirectoryInfo newVersionFilesDir = null;
            bool keepBackup = false;
            WriteToLog("Starting update...");
            RaiseStatusChanged("Starting update");
            try
            {
                // A failure here is only logged, so the update still goes ahead with whatever was
                // left in Backup.
                try
                {
                    WriteToLog("Cleaning backup folder before start...");

                    DeleteDirectory(baseBackupDirPath);
                }
                catch (Exception ex)
                {
                    WriteToLog("Error cleaning backup folder -> " + ex.ToString());
                }

                ValidateDirectoryExist(baseBackupDirPath);

                DirectoryInfo diSource = new DirectoryInfo(dirPath);
                var newVersionFilesDirPath = Path.Combine(dirPath, guid.ToString());
                newVersionFilesDir = new DirectoryInfo(newVersionFilesDirPath);
                ValidateDirectoryExist(newVersionFilesDirPath);

                List<FileInfo> filesToBackup = null;
                // diSource is the installed folder, used to compare hashes and pick what to back
                // up; the staging folder is where downloads go.
                var newFiles = GetFiles(ui, diSource, newVersionFilesDir, out filesToBackup);
                if (newFiles != null && newFiles.Length > 0)
                {
                    WriteToLog(newFiles.Length + " to copy.");
                    // The folder name has a day-month-year part and an hour-minute-second part, so
                    // each run gets its own backup folder.
                    backupDirPath = Path.Combine(baseBackupDirPath, DateTime.Now.ToString("ddMMyyyy-HHmmss"));


                    //Backup the old files
                    CreateBackup(filesToBackup.ToArray());
                    //Until the files are all copied, the backup is kept for a restore
                    keepBackup = true;

                    //Update files
                    DoUpdate(newFiles, newVersionFilesDir.FullName);

                    //If we are here update is done, so we need to remove backup files
                    WriteToLog("Cleaning backup files...");
                    // Deletes the .bak files made when CopyFile had to rename a destination. Only
                    // the top level of dirPath is searched.
                    RemoveBackupFiles();
                    // If the copy step throws before this line, keepBackup stays true and the
                    // Backup folder survives the finally block. Nothing is restored from it
                    // automatically.
                    keepBackup = false;
                }
                else
                {
                    RaiseStatusChanged("No file to update");
                    WriteToLog("0 file to update.");
                }

                WriteToLog("Update is done.");
                WriteToLog("******************************************\n", false);
            }
            catch (Exception ex2)
            {
                RaiseStatusChanged("update failed->" + ex2.ToString());
                WriteToLog("Update failed -> " + ex2.ToString());
            }
            finally
            {
                // On success, when there was nothing to update, or when an error happened before
                // copying began, the backup folder is removed.
                if (!keepBackup)
                {
                    DeleteDirectory(baseBackupDirPath);
                }
                if (newVersionFilesDir != null)
                {
                    // The staging folder is always deleted, whether the update succeeded or not,
                    // so downloaded files never stay under dirPath.
                    DeleteDirectory(newVersionFilesDir.FullName);
                }
            }
        }

        /// <summary>
        /// Maps each staged file back to its place in dirPath by removing the staging prefix from
        /// its path. For example, staging\bin\a.dll becomes bin\a.dll and is then combined with
        /// dirPath. The first copy that fails throws, and the remaining files are skipped; files
        /// already copied stay in place. If the staging folder is missing, nothing is copied.
        /// </summary>
        private void DoUpdate(FileInfo[] files, string sourceBasePath)
        {
            WriteToLog("Updating files...");

            DirectoryInfo source = new DirectoryInfo(sourceBasePath);
            if (source.Exists)
            {
                foreach (var file in files)
                {
                    //Calcolare il path esatto
                    var relPath = file.FullName.Replace(sourceBasePath, "");
                    // A leading separator would make Path.Combine treat relPath as rooted and drop
                    // dirPath, so it is removed first.
                    if (relPath.StartsWith("\\") || relPath.StartsWith("/"))
                        relPath = relPath.Substring(1);

                    var fullPath = Path.Combine(dirPath, relPath);
                    WriteToLog("Copying file: " + file.FullName + " to " + fullPath);
                    // Passes overwrite and backupIfExist as true, so a destination that cannot be
                    // overwritten is renamed to a .bak name and the copy is tried again.
                    if (!CopyFile(file.FullName, fullPath, true, true))
                        throw new IOException("Copy failed -> " + fullPath);
                }

            }
        }

        /// <summary>
        /// A listed file is fetched when the installed copy is missing or its MD5 hash differs.
        /// Only files that already exist are added to filesToBackup. The method returns null when
        /// there is no file list or nothing differs, and DoUpdate treats that as nothing to update.
        /// </summary>
        private FileInfo[] GetFiles(PELNEVAN.CS.UI.CodeSearchWS.VersionInfo ui, DirectoryInfo destinationPath, DirectoryInfo backupFolder, out List<FileInfo> filesToBackup)
        {
            filesToBackup = new List<FileInfo>();
            try
            {
                if (ui != null && ui.Files != null && ui.Files.Length > 0)
                {

                    List<PELNEVAN.CS.UI.CodeSearchWS.VersionFileInfo> filesToRetrieve = new List<PELNEVAN.CS.UI.CodeSearchWS.VersionFileInfo>();

                    foreach (PELNEVAN.CS.UI.CodeSearchWS.VersionFileInfo fi in ui.Files)
                    {
                        //Calculate FI fullpath
                        string fiPath = GetFilePath(fi, destinationPath);
                        // Entries with a blank name, or whose path would resolve outside the
                        // installed folder, are skipped without any message.
                        if (fiPath == null)
                        {
                            continue;
                        }
                        FileInfo fiDestPath = new FileInfo(fiPath);
                        if (fiDestPath.Exists)
                        {
                            string originalHash = PELNEVAN.Infra.IO.File.GetMD5Hash(fiDestPath.FullName);
                            // An ordinal, case-sensitive string comparison, so the service hash
                            // must use the same text format as GetMD5Hash.
                            if (originalHash != fi.Hash)
                            {
                                filesToRetrieve.Add(fi);
                                filesToBackup.Add(fiDestPath);
                            }

                        }
                        else
                        {
                            //A file new to this version has nothing to back up
                            filesToRetrieve.Add(fi);
                        }
                    }

                    if (filesToRetrieve.Count > 0)
                    {
                        return GetNewVersionFiles(ui.SourceURL, filesToRetrieve.ToArray(), backupFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the exception with its original stack trace to DoUpdate,
                // which reports it.
                throw;
            }
            return null;
        }

        /// <summary>
        /// Each file is downloaded into the staging folder under the same relative path it has in
        /// the installed folder. The request URL carries the file Id and the current session id. A
        /// download that returns false just leaves the file out of the result. A hash mismatch
        /// throws and stops the whole update before any backup or copy.
        /// </summary>
        private FileInfo[] GetNewVersionFiles(string sourceUrl, PELNEVAN.CS.UI.CodeSearchWS.VersionFileInfo[] files, DirectoryInfo destinationPath)
        {
            if (files != null && files.Length > 0)
            {
                List<FileInfo> retVal = new List<FileInfo>();

                foreach (var file in files)
                {
                    //Calculate FI fullpath
                    string fiPath = GetFilePath(file, destinationPath);
                    string url = sourceUrl + "?Id=" + file.Id + "&SId=" + PELNEVAN.CS.UI.BL.Common.Inst.SessionId;

                    //scarico il file
                    if (PELNEVAN.Infra.IO.File.DownloadFileHttp(url, fiPath))
                    {
                        //controllo l'hash del file
                        string hashOfDownloadedFile = PELNEVAN.Infra.IO.File.GetMD5Hash(fiPath);
                        if (hashOfDownloadedFile == file.Hash)
                        {
                            retVal.Add(new FileInfo(fiPath));
                        }
                        else
                        {
                            throw new Exception("Hash mismatch");
                        }
                    }
                }

                return retVal.ToArray();
            }
            else return null;
        }

        /// <summary>
        /// Removes one leading backslash from the name and makes sure the root ends with a
        /// separator. GetFullPath then resolves any ".." parts, and the result must still start
        /// with the root, ignoring case. For example, with root C:\App, "\bin\a.dll" gives
        /// C:\App\bin\a.dll, while "..\x.dll" resolves to C:\x.dll and returns null.
        /// </summary>
        private string GetFilePath(PELNEVAN.CS.UI.CodeSearchWS.VersionFileInfo fi, DirectoryInfo diRoot)
        {
            if (fi != null && fi.Name != null && fi.Name.Trim().Length > 0)
            {
                string fiRelativePath = fi.Name;
                if (fiRelativePath.StartsWith("\\"))
                {
                    fiRelativePath = fiRelativePath.Substring(1);
                }
                string rootPath = diRoot.FullName;
                if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // The trailing separator stops a sibling folder such as C:\App2 from passing
                    // the prefix test for root C:\App.
                    rootPath += Path.DirectorySeparatorChar;
                }
                string fiFullPath = Path.GetFullPath(Path.Combine(rootPath, fiRelativePath));
                if (!fiFullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                return fiFullPath;
            }
            else return null;
        }

        /// <summary>
        /// Copies each file to the same relative path under backupDirPath. It uses no overwrite and
        /// no rename fallback, and ignores CopyFile's result.
        /// </summary>
        private void CreateBackup(FileInfo[] filesToBackup)
        {
            WriteToLog("Backuping files to: " + backupDirPath + "...");

            foreach (var file in filesToBackup)
            {
                var relPath = file.FullName.Replace(dirPath, "");
                if (relPath.StartsWith("\\") || relPath.StartsWith("/"))
                    relPath = relPath.Substring(1);

                var fullPath = Path.Combine(backupDirPath, relPath);
                CopyFile(file.FullName, fullPath, false, false);
            }
        }

        /// <summary>
        /// Clears filesToCopy but not filesToBackup, then compares the given folder with dirPath.
        /// </summary>
        private void PrepareFilesToCopy(string dir)
        {
            WriteToLog("Preparing files to copy...");
            filesToCopy.Clear();
            DirectoryInfo diSource = new DirectoryInfo(dir);
            if (diSource.Exists)
            {
                DirectoryInfo diTarget = new DirectoryInfo(dirPath);

                CheckFileInDir(diSource, diTarget);
            }
        }

        /// <summary>
        /// Decides whether a file changed by its length, creation time and last write time, not by
        /// its content. Files missing from the target are only added to filesToCopy. Subfolders are
        /// matched to target subfolders by name, recursively, even when the target subfolder does
        /// not exist.
        /// </summary>
        private void CheckFileInDir(DirectoryInfo diSource, DirectoryInfo diTarget)
        {
            //Check Directory Files
            foreach (FileInfo fi in diSource.GetFiles())
            {
                var diFile = new FileInfo(Path.Combine(diTarget.FullName, fi.Name));
                if (diFile.Exists)
                {
                    if (fi.Length != diFile.Length || fi.CreationTime != diFile.CreationTime || fi.LastWriteTime != diFile.LastWriteTime)
                    {
                        filesToCopy.Add(fi);
                        filesToBackup.Add(diFile);
                    }
                }
                else
                {
                    filesToCopy.Add(fi);
                }
            }

            //Navigate recursively into other directorues
            foreach (DirectoryInfo innerDir in diSource.GetDirectories())
            {
                DirectoryInfo NextTargetSubDir = new DirectoryInfo(Path.Combine(diTarget.FullName, innerDir.Name));
                CheckFileInDir(innerDir, NextTargetSubDir);
            }
        }

        #region File copier helpers
        /// <summary>
        /// Copies a folder tree. Any subfolder whose path equals the destination, ignoring case, is
        /// skipped, so copying into a folder inside the source does not copy the destination into
        /// itself.
        /// </summary>
        private void CopyDirectory(string source, string dest, bool overwrite, bool backupIfExist)
        {
            try
            {
                DirectoryInfo sourceDirInfo = new DirectoryInfo(source);
                DirectoryInfo destDirInfo = new DirectoryInfo(dest);
                if (sourceDirInfo.Exists)
                {
                    ValidateDirectoryExist(dest);

                    //Copy directory's files
                    foreach (FileInfo fi in sourceDirInfo.GetFiles())
                    {
                        CopyFile(fi.FullName, Path.Combine(destDirInfo.FullName, fi.Name), overwrite, backupIfExist);
                    }

                    //Navigate recursively into other directorues
                    foreach (DirectoryInfo innerDir in sourceDirInfo.GetDirectories())
                    {
                        if (innerDir.FullName.ToLower() != destDirInfo.FullName.ToLower())
                        {
                            CopyDirectory(innerDir.FullName, Path.Combine(destDirInfo.FullName, innerDir.Name), overwrite, backupIfExist);
                        }
                        else
                        {
                            //NOP
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true after a successful copy, after which timestamps and ACL are copied too. An
        /// IOException on the first try leads to the rename-and-retry path, but only when
        /// backupIfExist is set. Other exceptions from the first try reach the caller. The method
        /// returns false when the source is missing or the retry does not succeed; a failed retry
        /// is only logged.
        /// </summary>
        private bool CopyFile(string source, string dest, bool overwrite, bool backupIfExist)
        {
            FileInfo sourceFile = new FileInfo(source);
            FileInfo destFile = new FileInfo(dest);
            if (sourceFile.Exists)
            {
                // Creates the destination folder chain first, so nested relative paths can be
                // copied into folders that do not exist yet.
                ValidateDirectoryExist(destFile.Directory.FullName);

                bool errorCopyingFile = false;
                try
                {
                    sourceFile.CopyTo(dest, overwrite);
                    CopyFileExtendedProperties(sourceFile.FullName, dest, true, true);
                    return true;
                }
                catch (IOException)
                {
                    errorCopyingFile = true;
                }

                if (errorCopyingFile)
                {
                    try
                    {
                        if (backupIfExist)
                        {
                            var backupFileName = GetNextAvailableName(destFile);
                            if (backupFileName != null)
                            {
                                WriteToLog("Renaming " + destFile.FullName + " to " + backupFileName);
                                //File exist and is used, need to rename
                                destFile.MoveTo(backupFileName);

                                //File not used anymore, we can use original name
                                sourceFile.CopyTo(dest, overwrite);
                                CopyFileExtendedProperties(sourceFile.FullName, dest, true, true);
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteToLog("Copy file failed -> " + ex.ToString());
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tries names of the form name + counter + suffix until one is free. For example, app.exe
        /// becomes app.exe1.bak, or app.exe2.bak if that one is taken. Returns an empty string when
        /// the file does not exist.
        /// </summary>
        private string GetNextAvailableName(FileInfo file)
        {
            if (file != null && file.Exists)
            {
                string nextAvailableFile = "";
                int count = 1;
                do
                {
                    nextAvailableFile = Path.Combine(file.Directory.FullName, file.Name + (count++) + bakupExtension);
                } while (File.Exists(nextAvailableFile));

                return nextAvailableFile;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// All errors are swallowed, and DeleteFile ignores files it cannot delete. A .bak file
        /// that is still locked therefore stays until a later call.
        /// </summary>
        private void RemoveBackupFiles()
        {
            try
            {
                DirectoryInfo diSource = new DirectoryInfo(dirPath);
                foreach (FileInfo fi in diSource.GetFiles("*" + bakupExtension))
                {
                    DeleteFile(fi.FullName);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Deletes the files one by one, recurses into subfolders, and then deletes the folder
        /// recursively, ignoring failures at each level. Returns true whenever the folder existed,
        /// even if some of it remained.
        /// </summary>
        private bool DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {

                    //Delete all files from the Directory
                    foreach (string file in Directory.GetFiles(path))
                    {
                        DeleteFile(file);
                    }

                    //Delete all child Directories
                    foreach (string directory in Directory.GetDirectories(path))
                    {
                        DeleteDirectory(directory);
                    }

                    //Delete a Directory
                    try
                    {
                        Directory.Delete(path, true);
                    }
                    catch { }

                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        private void DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    //Delete a file
                    File.Delete(filePath);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Splits on backslash only and creates each missing prefix in turn. For example,
        /// C:\App\Backup is built as C:\, then C:\App\, then C:\App\Backup\.
        /// </summary>
        private void ValidateDirectoryExist(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                string[] dir = dirPath.Split('\\');
                if (dir.Length > 0)
                {
                    string tempDir = "";
                    for (int i = 0; i < dir.Length; i++)
                    {
                        tempDir += dir[i] + "\\";
                        if (!Directory.Exists(tempDir))
                        {
                            Directory.CreateDirectory(tempDir);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the three file timestamps and the ACL when the matching flag is set.
        /// SetAccessRuleProtection(true, true) turns inherited rules into explicit ones and blocks
        /// inheritance, so the destination keeps the source's permissions instead of taking its new
        /// parent's. Failures are only logged.
        /// </summary>
        private void CopyFileExtendedProperties(string fiSource, string destFilePath, bool reserveTimes, bool reserveSecurity)
        {
            try
            {
                if (File.Exists(fiSource) && File.Exists(destFilePath))
                {
                    if (reserveTimes)
                    {
                        File.SetCreationTime(destFilePath, File.GetCreationTime(fiSource));
                        File.SetLastAccessTime(destFilePath, File.GetLastAccessTime(fiSource));
                        File.SetLastWriteTime(destFilePath, File.GetLastWriteTime(fiSource));
                    }
                    if (reserveSecurity)
                    {
                        FileSecurity fSecurity = File.GetAccessControl(fiSource);
                        fSecurity.SetAccessRuleProtection(true, true);
                        File.SetAccessControl(destFilePath, fSecurity);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Copy extended file properties failed -> " + ex.ToString());
            }
        }
        #endregion File copier helpers

        #region Event helpers

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void RaiseStatusChanged(string text)
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, new StatusEventArgs(text));
            }
        }

        #endregion Event helpers

        private void WriteToLog(string text)
        {
            WriteToLog(text, true);
        }

        /// <summary>
        /// Opens the log file again on every call and closes it in finally, so nothing stays open
        /// between calls. Errors are swallowed so that logging never stops an update. Passing false
        /// for addDate writes the line with no timestamp, as with the separator line.
        /// </summary>
        private void WriteToLog(string text, bool addDate)
        {
            if (writeLog && !string.IsNullOrEmpty(LogPath))
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(LogPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                    // OpenOrCreate does not truncate, so moving to the end makes each write an
                    // append rather than overwriting the start of the file.
                    fs.Position = fs.Seek(0, SeekOrigin.End);//Get last line
                    StreamWriter sw = new StreamWriter(fs);
                    string tmpText = "";
                    if (addDate && !string.IsNullOrEmpty(datetimeFormat))
                    {
                        tmpText = DateTime.Now.ToString(datetimeFormat) + " - ";
                    }
                    sw.WriteLine(tmpText + text);
                    sw.Flush();
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
            else
            {
                Debug.WriteLine(text);
            }
        }

        #region IDisposable
        /// <summary>
        /// Only sets the flag; the log stream is closed after each write.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion IDisposable
    }

    /// <summary>
    /// Carries the text passed to RaiseStatusChanged; Status is set only by the constructor.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public string Status { get; private set; }

        public StatusEventArgs(string text)
        {
            Status = text;
        }
    }
}
