using System;
using System.Collections.Generic;
using System.IO;

using AccessHelper;

namespace PersonalDocumentManage
{
    /// <summary>
    /// The program's globals: the open library and config file, their table and column names and
    /// tables, the fixed label types, and the path, filter and licence helpers the windows share.
    /// </summary>
    static class Glb
    {
        public static string dbFileExtension = ".mdb";
        /// <summary>
        /// The open library; "" when none is open.
        /// </summary>
        public static string dbFilePath = "";
        public static string configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.mdb");

        //库文件中的表
        public static string tableNameFileInformation = "FileInformation";
        public static string columnFileInformationFullPath = "FullPath";
        public static string tableNameFixedLabel = "FixedLabel";
        public static string columnFixedLabelLabelID = "LabelID";
        public static string columnFixedLabelIndex = "LabelIndex";
        public static string columnFixedLabelLabel = "Label";
        public static string columnFixedLabelLabelType = "LabelType";
        public static string columnFixedLabelUsedForRelativeFile = "UsedForRelativeFile";
        public static string tableNameRootFolder = "RootFolder";
        public static string columnRootFolderRootFolder = "RootFolder";
        public static string columnRootFolderFilter = "Filter";
        public static string columnRootFolderRelativePath = "RelativePath";
        public static string tableNameRecentLabel = "RecentLabel";
        public static string columnRecentLabelLabel = "Label";
        public static string columnRecentLabelLastTime = "LastTime";

        //配置文件中的表
        public static string tableNameConfigRecentLibrary = "RecentLibrary";
        public static string columnRecentLibraryFullPath = "FullPath";
        public static string columnRecentLibraryOpenTime = "OpenTime";
        public static string tableNameConfigSettings = "Settings";

        public static clsAccessTable tableFileInformation;
        public static clsAccessTable tableFixedLabel;
        public static clsAccessTable tableRootFolder;
        public static clsAccessTable tableRecentLabel;
        public static clsAccessTable tableConfigRecentLibrary;
        public static clsAccessTable tableConfigSettings;

        /// <summary>
        /// The LabelType stored per fixed label; fixedLabelTypeName holds the shown names in the
        /// same order.
        /// </summary>
        public static string[] fixedLabelType = { "text", "integer", "float", "yesno" };
        public static string[] fixedLabelTypeName = new string[4];
        public static string boolTextYes;
        public static string boolTextNo;
        public static string boolInDB = "yesno";

        //新建库文件的表
        public static void newTemplate(string path)
        {
            new clsAccessTable(path, tableNameFileInformation).funcCreateTable(
                new List<string> { columnFileInformationFullPath },
                new List<string> { "text(255)" });
            new clsAccessTable(path, tableNameFixedLabel).funcCreateTable(
                new List<string> { columnFixedLabelLabelID, columnFixedLabelIndex, columnFixedLabelLabel, columnFixedLabelLabelType, columnFixedLabelUsedForRelativeFile },
                new List<string> { "int", "int", "text(255)", "text(255)", "text(255)" });
            new clsAccessTable(path, tableNameRootFolder).funcCreateTable(
                new List<string> { columnRootFolderRootFolder, columnRootFolderFilter, columnRootFolderRelativePath },
                new List<string> { "text(255)", "text(255)", "text(255)" });
            new clsAccessTable(path, tableNameRecentLabel).funcCreateTable(
                new List<string> { columnRecentLabelLabel, columnRecentLabelLastTime },
                new List<string> { "text(255)", "text(255)" });
        }

        /// <summary>
        /// Sets the tables on dbFilePath; the recent-library table is set once at start by
        /// funcConfigIni.
        /// </summary>
        public static void funcDbIni()
        {
            tableFileInformation = new clsAccessTable(dbFilePath, tableNameFileInformation);
            tableFixedLabel = new clsAccessTable(dbFilePath, tableNameFixedLabel);
            tableRootFolder = new clsAccessTable(dbFilePath, tableNameRootFolder);
            tableRecentLabel = new clsAccessTable(dbFilePath, tableNameRecentLabel);
        }

        /// <summary>
        /// Sets the recent-library table on the config file, creating it the first time; the
        /// constructor calls it at start, before any library is open.
        /// </summary>
        public static void funcConfigIni()
        {
            tableConfigRecentLibrary = new clsAccessTable(configFilePath, tableNameConfigRecentLibrary);
            if (!tableConfigRecentLibrary.checkTableExist())
            {
                tableConfigRecentLibrary.funcCreateTable(
                    new List<string> { columnRecentLibraryFullPath, columnRecentLibraryOpenTime },
                    new List<string> { "text(255)", "datetime" });
            }
        }

        /// <summary>
        /// The library's folder with forward slashes, e.g. "D:/docs" for "D:\docs\lib.mdb".
        /// </summary>
        private static string funcDbFolder()
        {
            return new FileInfo(dbFilePath).DirectoryName.Replace("\\", "/");
        }

        /// <summary>
        /// Path relative to the library's folder, e.g. "D:/docs/a/b.pdf" gives "/a/b.pdf" for the
        /// library "D:/docs/lib.mdb". A path outside that folder is only given forward slashes.
        /// </summary>
        public static string getRelativePath(string fullPath)
        {
            string path = fullPath.Replace("\\", "/");
            string folder = funcDbFolder();
            if (path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
            {
                return path.Substring(folder.Length);
            }
            return path;
        }

        public static string getFullPath(string relativePath)
        {
            return funcDbFolder() + relativePath.Replace("\\", "/");
        }

        /// <summary>
        /// "*.doc|*.pdf" gives "*.doc" and "*.pdf"; blank entries are dropped.
        /// </summary>
        public static List<string> funcSplitFilterString(string filter)
        {
            List<string> lstFilter = new List<string>();
            foreach (string item in filter.Split('|'))
            {
                if (item.Trim().Length > 0)
                {
                    lstFilter.Add(item.Trim());
                }
            }
            return lstFilter;
        }

        /// <summary>
        /// Every file in rootFolder and its subfolders that matches a pattern of the filter, each
        /// once even when it matches several patterns. A missing folder gives no files, and a
        /// subfolder the user may not read is skipped.
        /// </summary>
        public static IEnumerable<FileInfo> funcEnumFile(string rootFolder, string filter)
        {
            List<FileInfo> files = new List<FileInfo>();
            HashSet<string> paths = new HashSet<string>();
            DirectoryInfo root = new DirectoryInfo(rootFolder);
            if (!root.Exists)
            {
                return files;
            }
            List<DirectoryInfo> folders = new List<DirectoryInfo> { root };
            for (int i = 0; i < folders.Count; i++)
            {
                try
                {
                    foreach (string pattern in funcSplitFilterString(filter))
                    {
                        foreach (FileInfo file in folders[i].EnumerateFiles(pattern))
                        {
                            if (paths.Add(file.FullName))
                            {
                                files.Add(file);
                            }
                        }
                    }
                    folders.AddRange(folders[i].EnumerateDirectories());
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return files;
        }

        /// <summary>
        /// The licence check. A registration code is drawn once and kept in the settings for the
        /// user to quote; the stored verification code must equal the code computed from the
        /// mailbox and that registration code.
        /// </summary>
        public static bool checkVerificationCode()
        {
            if (Properties.Settings.Default.registrationCode == 0)
            {
                Properties.Settings.Default.registrationCode = new Random().Next(100000, 1000000);
                Properties.Settings.Default.Save();
            }
            string mailbox = Properties.Settings.Default.userMailbox;
            string verificationCode = Properties.Settings.Default.verificationCode;
            if (mailbox.Length == 0 || verificationCode.Length == 0)
            {
                return false;
            }
            int registrationCode = Properties.Settings.Default.registrationCode;
            string hash = HashHlp.HashHlp.GetHashString(mailbox + registrationCode.ToString());
            return verificationCode.Equals(RandomSequence.RandomSequence.randomSwap(hash, registrationCode));
        }
    }
}
