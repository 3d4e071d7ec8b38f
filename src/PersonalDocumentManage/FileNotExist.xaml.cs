/*
 * Finds file records whose stored path no longer points to an existing file, and lets the user
 * repair them. Each missing record becomes a clsData in lstData, whose order matches the list box
 * items. Delete removes the selected record; Assign and Search rewrite stored paths to files with
 * the same file name, picked by hand or found under a chosen folder. Stored paths use forward
 * slashes, and paths under a root folder flagged relative are stored through Glb.getRelativePath.
 * After each change the list is rebuilt and TransfEvent notifies subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;


namespace PersonalDocumentManage
{
    public partial class FileNotExist : Window
    {
        /// <summary>
        /// Raised with no data after each delete or path update, once the list has been rebuilt.
        /// </summary>
        public delegate void TransfDelegate();
        public event TransfDelegate TransfEvent;

        /// <summary>
        /// One file record as stored in the database. name is the text after the last "/", so
        /// "docs/a/b.pdf" gives "b.pdf" and a path with no "/" gives the whole string. fullPath is
        /// resolved through Glb.getFullPath when the path is relative, and fileExist is checked
        /// once, at construction.
        /// </summary>
        private class clsData
        {
            public clsData(string pathInDb, bool relativePath=false)
            {
                this.relativePath = relativePath;
                int idx = pathInDb.LastIndexOf("/");
                name = pathInDb.Substring(idx + 1);
                if (relativePath){
                    fullPath = Glb.getFullPath(pathInDb);
                }
                else{
                    fullPath = pathInDb;
                }
                FileInfo fi = new FileInfo(fullPath);
                fileExist = fi.Exists;
            }

            public string name { get; set; }
            public string fullPath { get; set; }
            public bool relativePath { get; set; }
            public bool fileExist { get; set; }

            public string getFullPath()
            {
                return fullPath.Replace("\\","/");
            }

            /// <summary>
            /// Rebuilds the stored form of the path, which the delete and update calls use as the
            /// key to find the record.
            /// </summary>
            public string getPathInDb()
            {
                if (relativePath)
                {
                    return Glb.getRelativePath(fullPath).Replace("\\", "/");
                }
                else
                {
                    return fullPath.Replace("\\", "/");
                }
            }
        }

        string searchPath = "";
        List<clsData> lstData = new List<clsData>();

        public FileNotExist()
        {
            InitializeComponent();
            ButtonAssign.IsEnabled = false;
            ButtonDelete.IsEnabled = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            funcListNotExistFile();
        }

        /// <summary>
        /// Reloads every file record and keeps those whose file is missing. It then refills the
        /// list box in the same order, so a list index is also an index into lstData.
        /// </summary>
        private void funcListNotExistFile()
        {
            lstData.Clear();
            Glb.tableFileInformation.funcReadAll();
            for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
            {
                string pathInDb = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                bool bRelativePath = funcCheckPathRelative(pathInDb);
                clsData cd = new clsData(pathInDb, bRelativePath);
                if (!cd.fileExist)
                {
                    lstData.Add(cd);
                }
            }
            ListBoxFullPath.Items.Clear();
            foreach (clsData cd in lstData)
            {
                ListBoxFullPath.Items.Add(cd.getFullPath());
            }
        }

        /// <summary>
        /// The first root folder that is a prefix of the path decides: its relative-path text is
        /// parsed as a bool, and text that does not parse gives false. A path under no root folder
        /// counts as absolute. The root folder table is reread for every path checked.
        /// </summary>
        private bool funcCheckPathRelative(string path)
        {
            Glb.tableRootFolder.funcReadAll();
            for (int i = 0; i < Glb.tableRootFolder.funcGetDataRows(); i++)
            {
                string rootFolder = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRootFolder);

                if (path.IndexOf(rootFolder) == 0)
                {
                    string sRelativePath = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRelativePath);
                    bool bRelativePath = false;
                    bool.TryParse(sRelativePath, out bRelativePath);
                    return bRelativePath;
                }
            }
            return false;
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete is enabled only while an item is selected, so this index points into lstData.
            int idx = ListBoxFullPath.SelectedIndex;
            string pathInDb = lstData[idx].getPathInDb();


            // Removes every record whose full-path column equals the stored form.
            Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, pathInDb);
            funcListNotExistFile();
            TransfEvent();
        }

        /// <summary>
        /// Walks every file under the chosen folder and its subfolders. Each file whose name equals
        /// a missing record's name (case-sensitive) overwrites that record's stored path with the
        /// file's path, converted to relative form for relative records.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fdlg = new System.Windows.Forms.FolderBrowserDialog();
            if (fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                searchPath = fdlg.SelectedPath.Trim();

                IEnumerable<FileInfo> fsInfos = funcEnumFile(searchPath);
                foreach (FileInfo fi in fsInfos)
                {
                    foreach (clsData cd in lstData)
                    {
                        if (fi.Name.Equals(cd.name))
                        {
                            string pathInDb = fi.FullName.Replace("\\", "/");
                            if (cd.relativePath)
                            {
                                pathInDb = Glb.getRelativePath(pathInDb);
                            }
                            Glb.tableFileInformation.funcUpdateString(Glb.columnFileInformationFullPath, cd.getPathInDb(), Glb.columnFileInformationFullPath, pathInDb);
                        }
                    }
                }
                funcListNotExistFile();
                TransfEvent();
            }
        }

        /// <summary>
        /// Returns one deferred sequence of all files under rootPath, built by concatenating each
        /// folder's files depth first.
        /// </summary>
        private IEnumerable<FileInfo> funcEnumFile(string rootPath)
        {
            DirectoryInfo root = new DirectoryInfo(rootPath);
            IEnumerable<FileInfo> fsInfos = null;
            funcEnumFile(root, ref fsInfos);
            return fsInfos;
        }

        private void funcEnumFile(DirectoryInfo diTop, ref IEnumerable<FileInfo> fs)
        {
            IEnumerable<FileInfo> fList = diTop.EnumerateFiles();
            // fs is null only for the top folder; each later folder's files are appended with
            // Concat.
            if (fs == null)
            {
                fs = fList;
            }
            else
            {
                fs = fs.Concat(fList);
            }

            foreach (DirectoryInfo di in diTop.EnumerateDirectories("*"))
            {
                // A subfolder the user may not read, such as one under a drive root, is skipped.
                try
                {
                    funcEnumFile(di, ref fs);
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public static void funcRefreshRootFolder()
        {
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Delete and Assign stay disabled while nothing is selected.
        /// </summary>
        private void ListBoxFullPath_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if(ListBoxFullPath.SelectedItems.Count == 0)
            {
                ButtonAssign.IsEnabled = false;
                ButtonDelete.IsEnabled = false;
                return;
            }
            ButtonAssign.IsEnabled = true;
            ButtonDelete.IsEnabled = true;
        }

        /// <summary>
        /// The picked file is matched by name, not by the selected list item: the first missing
        /// record in list order with the same file name gets the new path. If no name matches,
        /// nothing is updated, but the list is still rebuilt and the event raised.
        /// </summary>
        private void ButtonAssign_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fdlg = new System.Windows.Forms.OpenFileDialog();
            fdlg.Filter = "*.*|*.*";
            if(fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string sFullPath = fdlg.FileName;
                FileInfo fi = new FileInfo(sFullPath);
                foreach(clsData cd in lstData)
                {
                    if (fi.Name.Equals(cd.name))
                    {
                        string pathInDb = sFullPath.Replace("\\", "/");
                        if (cd.relativePath)
                        {
                            pathInDb = Glb.getRelativePath(sFullPath);
                        }
                        Glb.tableFileInformation.funcUpdateString(Glb.columnFileInformationFullPath, cd.getPathInDb(), Glb.columnFileInformationFullPath, pathInDb);
                        break;
                    }
                }
                funcListNotExistFile();
                TransfEvent();
            }
        }
    }
}
