/*
 * Main window of a WPF file-labelling tool. It lists files found under configured root folders and
 * stores label values for them in library tables that are reached through the static Glb and
 * clsAccessTable. Opening a library runs Glb.funcDbIni, records the library in the recent list,
 * and then rebuilds the label combo, the file list and the label tree. Each label lives in its own
 * column, named "L" plus the label's ID, in the file-information table, keyed by the file's
 * database path (forward slashes, possibly relative). The grid, label grid and related-file list
 * are bound to observable collections. Most label edits act on lstSelectedDataIndex, which the
 * grid's selection handler refreshes.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using AccessHelper;

namespace PersonalDocumentManage
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Positions in lstData of the rows selected in DataGridDetail, rebuilt by
        /// funcGetSelectedIndex on every selection change; label writes, label clearing and "open
        /// selected" loop over all of them.
        /// </summary>
        private List<int> lstSelectedDataIndex;
        private DateTime dateTimeStart;
        private DateTime dateTimeRefresh;
        /// <summary>
        /// Rows of the file grid. Because it is the grid's ItemsSource, Clear and Add show at once,
        /// but later edits to a row's properties only show after refreshDatagrid rebinds.
        /// </summary>
        private ObservableCollection<clsData> lstData = new ObservableCollection<clsData>();
        /// <summary>
        /// Labels of the one selected file whose details are shown, bound to DataGridLabel; entries
        /// pair a label ID with a value.
        /// </summary>
        private ObservableCollection<clsLabel> lstCurrentLabel = new ObservableCollection<clsLabel>();
        /// <summary>
        /// Files sharing a label value with the shown file, bound to ListBoxRelatedFile, so a
        /// list-box index is also an index here.
        /// </summary>
        private ObservableCollection<clsRelativeFile> lstRelativeFile = new ObservableCollection<clsRelativeFile>();
        /// <summary>
        /// Full paths of the recent libraries, in the same order as ListBoxRecentDatabase's items,
        /// so a selected index in the list box addresses the path here.
        /// </summary>
        private List<string> lstRecentLibrary = new List<string>();
        private int curLabelIndex = -1;
        private TreeViewItem treeContents = new TreeViewItem();
        /// <summary>
        /// Label IDs kept parallel to ComboBoxFixedLabel's items: item i of the combo has ID
        /// lstID[i]. funcRefreshFixedLabel fills both together.
        /// </summary>
        public List<string> lstID = new List<string>();

        public MainWindow()
        {
            // Must run first: every statement below touches controls that the XAML creates here.
            InitializeComponent();
            // The upgrade button is hidden when the verification check passes;
            // callBackMethodRegistration repeats this check after registration.
            if (checkFullVersion())
            {
                buttonProVersion.Visibility = Visibility.Hidden;
            }

            try
            {
                // The language dictionary is merged before the resources below are read, so the
                // type names and yes/no texts come from the chosen language. Any failure leaves
                // Glb's previous values in place.
                int languageIndex = Properties.Settings.Default.languageIndex;
                changeLanguage(languageIndex);
                // TryFindResource returns null for a missing key, and the "as string" cast keeps
                // that null rather than throwing.
                Glb.fixedLabelTypeName[0] = this.TryFindResource("typeText") as string;
                Glb.fixedLabelTypeName[1] = this.TryFindResource("typeInteger") as string;
                Glb.fixedLabelTypeName[2] = this.TryFindResource("typeFloat") as string;
                Glb.fixedLabelTypeName[3] = this.TryFindResource("typeYesno") as string;
                // These two texts become the headers of the bool label's tree children, and
                // funcSearchLabel compares a header against boolTextYes to map it back to "true".
                Glb.boolTextYes = this.TryFindResource("yes") as string;
                Glb.boolTextNo = this.TryFindResource("no") as string;
            }
            catch (Exception) { }

            // The configuration table is opened before any library. If it fails, the exception is
            // swallowed and tableConfigSettings keeps whatever it held.
            try { Glb.tableConfigSettings = new clsAccessTable(Glb.configFilePath, Glb.tableNameConfigSettings); Glb.funcConfigIni(); }
            catch (Exception) { }

            // The controls are bound once to the three collections; later code only mutates the
            // collections and never reassigns these sources, apart from refreshDatagrid.
            DataGridDetail.ItemsSource = lstData;
            DataGridDetail.IsReadOnly = true;
            DataGridLabel.ItemsSource = lstCurrentLabel;
            DataGridLabel.IsReadOnly = true;
            ListBoxRelatedFile.ItemsSource = lstRelativeFile;
            // Each entry shows clsRelativeFile.Name, which stays null for a file that does not
            // exist, so such an entry shows as a blank line.
            ListBoxRelatedFile.DisplayMemberPath = "Name";

            lstSelectedDataIndex = new List<int>();

            dateTimeStart = DateTime.Now;
            dateTimeRefresh = DateTime.Now;

            // The saved sort column is checked against the combo's item count; a negative or
            // too-large value falls back to 0, which funcSortData sorts by name.
            int sel =  Properties.Settings.Default.sortColumn;
            if (sel>=0 && sel < ComboBoxSortColumn.Items.Count)
            {
                ComboBoxSortColumn.SelectedIndex = sel;
            }
            else
            {
                ComboBoxSortColumn.SelectedIndex = 0;
            }
            // The sort checkbox is restored before any library is loaded, because funcSortData
            // reads the checkbox directly each time it runs.
            CheckBoxSortReverse.IsChecked = Properties.Settings.Default.sortReverse;

            // Stays hidden until funcSearch filters the list; ButtonCloseSearch_Click hides it
            // again.
            ButtonCloseSearch.Visibility = Visibility.Hidden;

            try
            {
                // The last library is reopened only if its file still exists. An empty saved path
                // makes the FileInfo constructor throw ArgumentException, which is swallowed here,
                // so the window then starts with no library.
                Glb.dbFilePath = Properties.Settings.Default.defaultDBPath;
                if (new FileInfo(Glb.dbFilePath).Exists)
                {
                    funcOpenLibrary(Glb.dbFilePath);
                }
            }
            catch (Exception) { }
        }

        private bool checkFullVersion()
        {
            return Glb.checkVerificationCode();
        }

        /// <summary>
        /// Opening a missing file shows a message and returns before Glb.dbFilePath changes, which
        /// funcMenuItemOpenClick relies on to tell success from failure. Glb.funcDbIni must run
        /// before the refresh calls, since they all read the Glb tables it sets up.
        /// </summary>
        private void funcOpenLibrary(string fullPath)
        {
            if (!new FileInfo(fullPath).Exists)
            {
                MessageBox.Show(this.TryFindResource("fileNotExist").ToString());
                return;
            }
            Glb.dbFilePath = fullPath;
            Glb.funcDbIni();
            Properties.Settings.Default.defaultDBPath = fullPath;
            Properties.Settings.Default.Save();
            // Rows of the previous library are cleared here, because funcRefreshData returns
            // without touching the list when there are no root-folder rows to read.
            lstData.Clear();
            funcAddRecentLibrary(fullPath);
            funcRefreshRecentLibraryMenu();
            funcRefreshFixedLabel();
            refreshDataBySelectedLabel();
            funcRefreshLabelList();
        }


        /// <summary>
        /// A path counts as absolute only if it contains ":/", that is, a drive letter followed by
        /// a forward slash, as getPathInDb writes it. For example, "D:/docs/a.txt" is absolute,
        /// while "docs/a.txt" and also "D:\docs\a.txt" are treated as relative.
        /// </summary>
        private bool funcCheckPathRelative(string path)
        {
            if (path.Contains(":/"))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// A linear scan comparing each row's forward-slash path with ordinal, case-sensitive
        /// Equals, so the caller must pass a path that also uses forward slashes for a match.
        /// </summary>
        private bool funcCheckPathExist(string fullPath)
        {
            foreach (clsData file in lstData)
            {
                if (file.getFullPath().Equals(fullPath))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The combo and lstID are cleared and filled in the same loop to keep them parallel; the
        /// rows are read in the order of the fixed-label index column.
        /// </summary>
        private void funcRefreshFixedLabel()
        {
            ComboBoxFixedLabel.Items.Clear();
            lstID.Clear();
            Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
            for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
            {
                string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
                string ID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
                ComboBoxFixedLabel.Items.Add(label);         
                lstID.Add(ID);
            }
            // Preselects the first label. On an empty combo there is no item 0, so the selection
            // stays unset and funcAddNewLabel returns early.
            ComboBoxFixedLabel.SelectedIndex = 0;
        }


        /// <summary>
        /// clsData raises no change notifications, so the ItemsSource is set to null and back to
        /// make the grid re-read every row's properties. The selection is restored by position, not
        /// by item.
        /// </summary>
        private void refreshDatagrid()
        {
            int selected = DataGridDetail.SelectedIndex;
            DataGridDetail.ItemsSource = null;
            DataGridDetail.ItemsSource = lstData;
            DataGridDetail.SelectedIndex = selected;
        }


        //按根目录读取数据
        private void funcRefreshData()
        {
            funcRefreshData(Glb.columnFileInformationFullPath, "%");
        }


        /// <summary>
        /// Rebuilds lstData from every row of the root-folder table, enumerating files through
        /// Glb.funcEnumFile with that row's filter. The list ends up sorted, with a count shown in
        /// the status bar. Label summaries are not merged here; refreshDataBySelectedLabel and
        /// callBackMethodSearch call updateLabelFromDbToData afterwards.
        /// </summary>
        private void funcRefreshData(string column, string value)
        {
            // With no library opened, the list and status text are left untouched.
            if (Glb.tableRootFolder == null)
            {
                return;
            }
            lstData.Clear();
            Glb.tableRootFolder.funcReadAll();
            for (int i = 0; i< Glb.tableRootFolder.funcGetDataRows();i++)
            {
                string rootFolder = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRootFolder);
                string filter = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderFilter);
                string relative = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRelativePath);
                bool bolRelative = false;
                // Only the exact lowercase text "true" marks a root folder as stored relative to
                // the library; it is then resolved to a full path for enumeration.
                if (relative.Equals("true"))
                {
                    rootFolder = Glb.getFullPath(rootFolder);
                    bolRelative = true;
                }
                // Each found file becomes a row whose relativePath matches its root folder, so
                // getPathInDb later turns it back into the relative key the table uses.
                foreach (FileInfo fileInfo in Glb.funcEnumFile(rootFolder, filter))
                {
                    clsData line = new clsData(fileInfo);
                    line.relativePath = bolRelative;
                    lstData.Add(line);
                }
            }
            // The count is taken before sorting; sorting does not change it.
            string fileCounts = this.TryFindResource("fileCounts") as string;
            TextBlockStatus.Text = lstData.Count.ToString() + " " + fileCounts;
            funcSortData();
        }


        //根据选择的标签筛选显示列表
        private void refreshDataBySelectedLabel()
        {
            // Tree nodes are told apart by their Tag: "allFile" for the list of all files,
            // "fixedLabel" for a label-name node (any file holding a value for it), and
            // "fixedLabelItem#ID" for one value of a label. With nothing selected, all root-folder
            // files are listed.
            TreeViewItem item = TreeViewLabels.SelectedItem as TreeViewItem;
            if (item == null)
            {
                //重新读取文件列表
                funcRefreshData();
            }
            else
            {
                lstData.Clear();
                // The label's ID is looked up by its header text, so when two labels share a name,
                // the lookup decides which ID is used. An empty value passed to funcSearchLabel
                // selects the name-node query.
                if (item.Tag.Equals("fixedLabel"))
                {
                    string ID = Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabel, item.Header.ToString(), Glb.columnFixedLabelLabelID);
                    List<string> lstPath = funcSearchLabel(ID, "");
                    foreach (string path in lstPath)
                    {
                        // The paths returned are database keys; whether each is relative is
                        // decided from its form, since the table row carries no separate flag.
                        bool bolRelative = funcCheckPathRelative(path);
                        lstData.Add(new clsData(path,bolRelative));
                    }
                }
                else if (item.Tag.ToString().Contains("fixedLabelItem"))
                {
                    // The ID follows the first '#'. For the tag "fixedLabelItem#7", IndexOf gives
                    // 14 and Substring(15) gives "7". Folder nodes from funcEnumFolder have an
                    // empty tag and match no branch, which leaves the list empty.
                    int index = item.Tag.ToString().IndexOf("#");
                    string ID = item.Tag.ToString().Substring(index + 1);
                    // For a bool label the header is boolTextYes or boolTextNo, which
                    // funcSearchLabel maps back to the stored "true" or "false".
                    string label = item.Header.ToString();
                    List<string> lstPath = funcSearchLabel(ID, label);
                    foreach (string path in lstPath)
                    {
                        bool bolRelative = funcCheckPathRelative(path);
                        lstData.Add(new clsData(path,bolRelative));
                    }
                }
                else if (item.Tag.Equals("allFile"))
                {
                    funcRefreshData();
                }
            }
            // The status count is set before the existence check, which may close the library or
            // reload the list through a dialog callback.
            string fileCounts = this.TryFindResource("fileCounts") as string;
            TextBlockStatus.Text = lstData.Count.ToString() + " " + fileCounts;
            // Checks the files before labels are merged and the list is sorted; if a file is
            // missing, this can show a modal dialog whose callback runs this whole method again.
            funcCheckDataFileNotExist();
            //读取每个文件的标签情况
            updateLabelFromDbToData();

            // Sorting comes last so that rows added by any branch above appear in the chosen
            // order.
            funcSortData();
        }


        //排序数据
        private void funcSortData()
        {
            // The rows are sorted as a copy because ObservableCollection has no in-place sort. The
            // collection is then refilled, which the grid sees as a reset followed by one add per
            // row.
            List<clsData> lstShow = lstData.ToList<clsData>();
            // Multiplying every comparison by -1 reverses the order; for example, names "a" and
            // "b" compare as -1, which becomes 1 when the reverse box is checked.
            int order = 1;
            if (CheckBoxSortReverse.IsChecked==true)
            {
                order = -1;
            }

            // Combo positions map to sort keys as 0 name, 1 extension, 2 size, 3 creation, 4 last
            // write, 5 last access. Any other position leaves the rows in their current order.
            if (ComboBoxSortColumn.SelectedIndex == 0)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    // String.Compare is culture-sensitive and places null before any string, so
                    // rows for missing files, whose Name is null, come first in ascending order.
                    return order * String.Compare(d1.Name, d2.Name);
                });
            }
            else if (ComboBoxSortColumn.SelectedIndex == 1)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    return order * String.Compare(d1.Extension, d2.Extension);
                });
            }
            else if (ComboBoxSortColumn.SelectedIndex == 2)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    // Sizes compare as numbers. A missing file has Length 0, so it sorts with the
                    // smallest files.
                    return order * d1.getLength().CompareTo(d2.getLength());
                });
            }
            else if (ComboBoxSortColumn.SelectedIndex == 3)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    // Times compare as strings, which gives time order because clsData writes them
                    // in a year-first, fixed-width pattern, so digits line up position by
                    // position.
                    return order* String.Compare(d1.CreationTime, d2.CreationTime);
                });
            }
            else if (ComboBoxSortColumn.SelectedIndex == 4)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    return order * String.Compare(d1.LastWriteTime, d2.LastWriteTime);
                });
            }
            else if (ComboBoxSortColumn.SelectedIndex == 5)
            {
                lstShow.Sort(delegate (clsData d1, clsData d2)
                {
                    return order * String.Compare(d1.LastAccessTime, d2.LastAccessTime);
                });
            }
            // The collection is refilled rather than replaced, because the grid is bound to this
            // exact instance.
            lstData.Clear();
            foreach (clsData data in lstShow)
            {
                lstData.Add(data);
            }
        }


        /// <summary>
        /// For each row of the file-information table, joins the non-empty values of every label
        /// that is not bool-typed into a comma-separated summary, and stores it on the lstData row
        /// with the same database path. For example, labels holding "x", "" and "y" give "x,y,".
        /// Rows in lstData with no table entry keep their previous Labels.
        /// </summary>
        private void updateLabelFromDbToData()
        {
            // Nothing is merged before a library has been opened.
            if (Glb.tableFileInformation == null)
            {
                return;
            }
            List<clsFixedLabel> lstFixedLabel = funcLstFixedLabel();
            // The whole table is read every time, so the cost grows with the number of table rows
            // times the number of labels, plus a scan of lstData for each table row.
            Glb.tableFileInformation.funcReadAll();
            for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
            {
                string fullPath = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                string label = "";
                for (int j = 0; j < lstFixedLabel.Count; j++)
                {
                    // Bool labels are left out of the summary, so a yes or no value never shows in
                    // the Labels column.
                    if (!lstFixedLabel[j].type.Equals(Glb.boolInDB))
                    {
                        // Each label's value lives in its own column, named "L" followed by the
                        // label ID.
                        string value = Glb.tableFileInformation.funcGetStringValue(i, ("L" + lstFixedLabel[j].ID));
                        if (value.Length > 0)
                        {
                            label += (value + ",");
                        }
                    }
                }
                // Only the first row with the same database path is updated. A file whose values
                // are all empty still gets "", which clears an older summary.
                for (int index = 0; index < lstData.Count; index++)
                {
                    if (lstData[index].getPathInDb().Equals(fullPath))
                    {
                        lstData[index].Labels = label;
                        break;
                    }
                }
            }
        }


        //更新分类树
        private void funcRefreshLabelList()
        {
            // Rebuilds the whole tree: the "all files" node first, then one node per fixed label
            // in index order, each holding one child per distinct value. Expansion follows the
            // unFoldLabels setting. Clearing the items also drops the current selection.
            TreeViewLabels.Items.Clear();
            bool unFoldLabels = Properties.Settings.Default.unFoldLabels;
            string allFileShow = this.TryFindResource("buttonShowAllFiles") as string;
            TreeViewItem allFile = new TreeViewItem { Header = allFileShow };
            allFile.Tag = "allFile";
            TreeViewLabels.Items.Add(allFile);

            // This first read only supplies the row count that bounds the loop.
            Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
            int maxCount = Glb.tableFixedLabel.funcGetDataRows();
            for (int i = 0; i< maxCount; i++)
            {
                Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
                string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
                string ID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
                string type = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelType);
                TreeViewItem itemLabel = new TreeViewItem { Header = label };
                itemLabel.Tag = "fixedLabel";
                itemLabel.IsExpanded = unFoldLabels;
                //如果标签类型是bool
                if (type.Equals(Glb.fixedLabelType[3]))
                {
                    // Bool labels always get exactly two children, yes and no, whatever the data
                    // holds. Both carry the same tag, so only the header tells them apart.
                    TreeViewItem itemYes = new TreeViewItem { Header = Glb.boolTextYes };
                    itemYes.Tag = "fixedLabelItem#" + ID;
                    itemLabel.Items.Add(itemYes);

                    TreeViewItem itemNo = new TreeViewItem { Header = Glb.boolTextNo };
                    itemNo.Tag = "fixedLabelItem#" + ID;
                    itemLabel.Items.Add(itemNo);

                }
                else
                {
                    // Rows are loaded through funcReadLikeString with an empty pattern; rows whose
                    // value is empty are skipped below, so only real values become children.
                    Glb.tableFileInformation.funcReadLikeString(("L" + ID), "");
                    for (int j = 0; j < Glb.tableFileInformation.funcGetDataRows(); j++)
                    {
                        label = Glb.tableFileInformation.funcGetStringValue(j, ("L" + ID));
                        if (label.Length != 0)
                        {
                            // A linear check against the existing children with exact header text
                            // keeps each value once, in the order it first appears in the table.
                            bool bolHas = false;
                            foreach (TreeViewItem item in itemLabel.Items)
                            {
                                if (item.Header.ToString().Equals(label))
                                {
                                    bolHas = true;
                                    break;
                                }
                            }
                            if (!bolHas)
                            {
                                TreeViewItem itemSub = new TreeViewItem { Header = label };
                                itemSub.Tag = "fixedLabelItem#" + ID;
                                itemLabel.Items.Add(itemSub);
                            }
                        }
                    }
                }
                TreeViewLabels.Items.Add(itemLabel);
            }
        }


        /// <summary>
        /// Adds one value node under a label's tree node without rebuilding the whole tree. It does
        /// nothing when the value is already a child. The label name is looked up from the ID, and
        /// every top-level node with that header gets the child.
        /// </summary>
        private void funcLabelTreeAdd(string ID,string value)
        {
            string label = Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabelID, ID, Glb.columnFixedLabelLabel);
            foreach (TreeViewItem item in TreeViewLabels.Items)
            {
                if (label.Equals(item.Header))
                {
                    bool bolHas = false;
                    foreach (TreeViewItem itemChild in item.Items)
                    {
                        if (value.Equals(itemChild.Header))
                        {
                            bolHas = true;
                            break;
                        }
                    }
                    if (!bolHas)
                    {
                        TreeViewItem itemNew = new TreeViewItem { Header = value };
                        itemNew.Tag = "fixedLabelItem#" + ID;
                        item.Items.Add(itemNew);
                    }
                }
            }
        }


        //遍历文件及目录。diTop->目录，files->输出文件列表，lstFilter->过滤器列表
        private void funcEnumFile(DirectoryInfo diTop, ref IEnumerable<System.IO.FileInfo> files, List<string> lstFilter)
        {
            //当前目录文件
            IEnumerable<System.IO.FileInfo> filesCurrent = null;

            //contents of directory
            IEnumerable<System.IO.FileInfo> fileList = diTop.EnumerateFiles();
            // For each filter, a lazy query keeps the files whose full name ends with that filter,
            // and the queries are concatenated. A file matching two filters therefore appears
            // twice. Nothing is enumerated until the caller iterates the result, so directory
            // errors surface at that point.
            IEnumerable<System.IO.FileInfo> fileQuery = null;

            for (int i = 0; i < lstFilter.Count; i++)
            {
                string filt = lstFilter[i];
                // EndsWith checks the whole full name, case-sensitively, so the filter "txt" also
                // matches "notestxt" but not "A.TXT".
                IEnumerable<System.IO.FileInfo> fileQuery2 = from file in fileList where file.FullName.EndsWith(filt) select file; //filter files by extension
                if (fileQuery == null)
                {
                    fileQuery = fileQuery2;
                }
                else
                {
                    fileQuery = fileQuery.Concat(fileQuery2);
                }
            }
            filesCurrent = fileQuery;

            // The first call receives a null sequence; deeper calls extend the caller's sequence
            // through the ref parameter.
            if (files == null)
            {
                files = filesCurrent;
            }
            else
            {
                files = files.Concat(filesCurrent);
            }

            //get all dirs in current folder 
            foreach (var nestedDirectory in diTop.EnumerateDirectories("*"))
            {
                // Recurses into every subdirectory, so the nesting depth of Concat grows with the
                // number of folders visited.
                funcEnumFile(nestedDirectory, ref files, lstFilter);
            }
        }



        //遍历所有子文件夹
        private void funcEnumFolder(DirectoryInfo diTop, TreeViewItem treeItem)
        {
            // Mirrors the folder tree under diTop as TreeViewItems with empty tags. Because the
            // try wraps the loop, an access error at one level stops that level's remaining
            // siblings but keeps the nodes already added.
            try
            {
                foreach (var nestedDir in diTop.EnumerateDirectories("*"))
                {
                    
                    TreeViewItem childItem = new TreeViewItem { Header = nestedDir.Name };
                    childItem.Tag = "";
                    treeItem.Items.Add(childItem);
                    funcEnumFolder(nestedDir, childItem);
                }
            }
            catch (Exception) { }
        }


        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Indices must be collected before funcShowDetail runs, since it walks
        /// lstSelectedDataIndex.
        /// </summary>
        private void DataGridDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            funcGetSelectedIndex();
            funcShowDetail();
        }

        private void funcGetSelectedIndex()
        {
            int[] intCurRow;
            // Row positions are listed in the order SelectedItems gives them, not sorted.
            GetMultiRowNum(DataGridDetail, out intCurRow);
            lstSelectedDataIndex = intCurRow.ToList();
        }

        //显示文件信息及文件标签
        private void funcShowDetail()
        {
            // With no selection, all three detail panes are emptied.
            if (DataGridDetail.SelectedIndex < 0)
            {
                lstCurrentLabel.Clear();
                ListBoxFileDetail.Items.Clear();
                lstRelativeFile.Clear();
                return;
            }
            // Walks the selected rows in order and shows details for the first one that is short
            // enough and exists. Paths over 260 characters get a message and are skipped; a
            // missing file opens the FileNotExist dialog. If no row qualifies, the panes keep
            // their previous content.
            foreach (int index in lstSelectedDataIndex)
            {
                string fullPath = lstData[index].FullPath;
                // The length is checked before a FileInfo is built for the path.
                if (fullPath.Length > 260)
                {
                    //Path too long
                    MessageBox.Show((this.TryFindResource("filePathTooLong") as string) + "\n" + fullPath);
                    continue;
                }
                else if (!new FileInfo(fullPath).Exists)
                {
                    funcFileNotExist(fullPath);
                    continue;
                }
                //显示标签
                funcShowLabelDetail(index);
                //显示文件信息
                funcShowFileDetail(fullPath);
                //显示相关文件
                funcShowRelativeFile(index);
                // Details are shown for one file only, even when several are selected.
                break;
            }
        }


        //显示标签
        private void funcShowLabelDetail(int dataIndex)
        {
            // Shows one entry per fixed label that holds a value for this file. A bool value maps
            // to the localized yes or no, compared without regard to case; a bool value that is
            // neither "true" nor "false" is not shown.
            lstCurrentLabel.Clear();
            List<clsFixedLabel> lstFixedLabel = funcLstFixedLabel();
            foreach (clsFixedLabel fixedLabel in lstFixedLabel)
            {
                string fullPath = lstData[dataIndex].getPathInDb();
                // The value is looked up by the file's database path in that label's "L"+ID
                // column; an empty result means no value is set.
                string label = Glb.tableFileInformation.funcGetStringValue(Glb.columnFileInformationFullPath, fullPath, ("L" + fixedLabel.ID));
                if (label.Length > 0)
                {
                    if (fixedLabel.type.Equals(Glb.boolInDB))
                    {
                        if (label.ToLower().Equals("true"))
                        {
                            lstCurrentLabel.Add(new clsLabel(fixedLabel.ID, Glb.boolTextYes));
                        }
                        else if (label.ToLower().Equals("false"))
                        {
                            lstCurrentLabel.Add(new clsLabel(fixedLabel.ID, Glb.boolTextNo));
                        }
                    }
                    else
                    { 
                        lstCurrentLabel.Add(new clsLabel(fixedLabel.ID, label));
                    }

                }
            }
        }


        /// <summary>
        /// Returns the fixed-label definitions in index order, or null when no library table
        /// exists. Each call re-reads the table, so callers always get current definitions.
        /// </summary>
        private List<clsFixedLabel> funcLstFixedLabel()
        {
            if (Glb.tableFixedLabel == null)
            {
                return null;
            }
            List<clsFixedLabel> lstFixedLabel = new List<clsFixedLabel>();
            Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
            for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
            {
                string ID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
                string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
                string type = Glb.tableFixedLabel.funcGetStringValue(i,Glb.columnFixedLabelLabelType);
                // The "used for related files" flag is kept as raw text; funcShowRelativeFile
                // treats any value other than "false", including null, as enabled.
                string used4Rel = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelUsedForRelativeFile);
                lstFixedLabel.Add(new clsFixedLabel(ID, label, type,used4Rel));
            }
            return lstFixedLabel;
        }


        //把多值类型的label拆分一下
        private List<clsLabel> funcSplitLabelToList(string labels)
        {
            // Parses multi-line label text. A line "%#ID value" starts a label with that ID, a
            // line "%value" starts one with no ID, and any other line continues the previous label
            // after a CRLF. For example, "%#3 red\r\n%blue\r\nsky" gives (3, "red") and ("",
            // "blue\r\nsky"). Empty lines are dropped by the split.
            List<clsLabel> lstResult = new List<clsLabel>();
            string[] lines = labels.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.StartsWith("%"))
                {
                    if (line.StartsWith("%#"))
                    {
                        // The ID runs from after "%#" up to the first space, and every space after
                        // it is trimmed. For example, "%#12   a b" gives ID "12" and value "a b".
                        int indexSpace = line.IndexOf(" ");
                        lstResult.Add(new clsLabel(line.Substring(2, indexSpace - 2),  line.Substring(indexSpace).TrimStart(' ')));
                    }
                    else
                    {
                        lstResult.Add(new clsLabel("", line.Substring(1, line.Length - 1)));
                    }
                }
                else
                {
                    clsLabel prevLabel = lstResult[lstResult.Count - 1];
                    prevLabel.label += "\r\n" + line;
                }
            }
            return lstResult;
        }


        /// <summary>
        /// Parses the same line format, with the same rules, as funcSplitLabelToList.
        /// </summary>
        private List<clsLabel> funcSplitLabelList(string labels)
        {
            List<clsLabel> lstResult = new List<clsLabel>();
            string[] lines = labels.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.StartsWith("%"))
                {
                    if (line.StartsWith("%#"))
                    {
                        int indexSpace = line.IndexOf(" ");
                        lstResult.Add(new clsLabel(line.Substring(2,indexSpace-2), line.Substring(indexSpace).TrimStart(' ')));
                    }
                    else
                    { 
                        lstResult.Add(new clsLabel("",line.Substring(1, line.Length - 1)));
                    }
                }
                else
                {
                    clsLabel prevLabel = lstResult[lstResult.Count - 1];
                    prevLabel.label += "\r\n" + line;
                }
            }
            return lstResult;
        }


        //显示文件信息
        private void funcShowFileDetail(string fullPath)
        {
            // Shows the name, path, size and three timestamps, each after a fixed text prefix.
            // Times use the default culture format of DateTime.ToString.
            FileInfo file = new FileInfo(fullPath);
            ListBoxFileDetail.Items.Clear();
            ListBoxFileDetail.Items.Add("文件名：" + file.Name);
            ListBoxFileDetail.Items.Add("路径：" + file.FullName);
            // Sizes use decimal units and integer division, with no GB step. For example,
            // 1,500,000 bytes shows as "1MB", exactly 1,000,000 shows as "1000KB", and 1,000 shows
            // as "1000" with no unit.
            string length = file.Length.ToString();
            if (file.Length > 1000000)
            {
                length = (file.Length / 1000000).ToString() +"MB";
            }
            else if (file.Length > 1000)
            {
                length = (file.Length / 1000).ToString() + "KB";
            }
            ListBoxFileDetail.Items.Add("大小：" + length);
            ListBoxFileDetail.Items.Add("创建时间：" + file.CreationTime.ToString());
            ListBoxFileDetail.Items.Add("修改时间：" + file.LastWriteTime.ToString());
            ListBoxFileDetail.Items.Add("最后访问时间：" + file.LastAccessTime.ToString());
        }
 

        //显示与其相关文件（标签相同）
        private void funcShowRelativeFile(int dataIndex)
        {
            // For each label enabled for related files, takes this file's value and finds rows
            // whose same column contains it, using the pattern "%value%". For example, "red" also
            // matches "dark red". The shown file itself is skipped. A path already listed gets its
            // SearchCount raised by one for each further label that matches.
            string fullPath = lstData[dataIndex].getPathInDb();
            lstRelativeFile.Clear();
            List<clsFixedLabel> lstFixedlabel = funcLstFixedLabel();
            foreach (clsFixedLabel fixedLabel in lstFixedlabel)
            {
                if (fixedLabel.usedForRelative != "false")
                {
                    string label = Glb.tableFileInformation.funcGetStringValue(Glb.columnFileInformationFullPath, fullPath, ("L" + fixedLabel.ID));
                    // Files with no value for this label are skipped, which also keeps the pattern
                    // from becoming "%%".
                    if (label.Length == 0)
                    {
                        continue;
                    }
                    Glb.tableFileInformation.funcReadLikeString(("L" + fixedLabel.ID), "%" + label + "%");
                    for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
                    {
                        string path = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                        // The shown file is excluded by comparing database paths, both in
                        // forward-slash form.
                        if (path.Equals(fullPath))
                        {
                            continue;
                        }
                        bool bolExist = false;
                        foreach (clsRelativeFile relFile in lstRelativeFile)
                        {
                            // The existing entries are compared with the path as it was read from
                            // the table.
                            if (relFile.FullPath.Equals(path))
                            {
                                relFile.SearchCount += 1;
                                bolExist = true;
                                break;
                            }
                        }
                        if (!bolExist)
                        {
                            // Relative database paths are resolved to full paths so the entry can
                            // be opened and its Name read.
                            if (funcCheckPathRelative(path))
                            {
                                lstRelativeFile.Add(new clsRelativeFile(Glb.getFullPath(path)));
                            }
                            else
                            {
                                lstRelativeFile.Add(new clsRelativeFile(path));
                            }
                        }
                    }
                }
            }
        }


        private void DataGridDetail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The index is checked against lstData, because a double-click can land outside any
            // row, where SelectedIndex is -1.
            int index = DataGridDetail.SelectedIndex;
            if (index >= 0 && index < lstData.Count)
            {
                funcOpenFile(lstData[index].FullPath);
            }
        }


        /// <summary>
        /// An existing file is handed to Process.Start; a missing one opens the FileNotExist
        /// dialog, whose callback reloads the list.
        /// </summary>
        private void funcOpenFile(string fullPath)
        {
            if (new FileInfo(fullPath).Exists)
            {
                System.Diagnostics.Process.Start(fullPath);
            }
            else
            {
                funcFileNotExist(fullPath);
            }
        }


        /// <summary>
        /// Walks lstData, showing a message for each path over 260 characters. On the 4th long path
        /// it asks whether to drop the library from the recent list and close it: Yes closes and
        /// stops, while No resets the count, so the question comes back after four more. It stops
        /// at the first missing file. Errors on single rows are swallowed.
        /// </summary>
        private void funcCheckDataFileNotExist()
        {
            int longFile = 0;
            foreach (clsData item in lstData)
            {
                try
                {
                    string path = item.getFullPath();
                    if (path.Length > 260)
                    {
                        //Path too long
                        MessageBox.Show((this.TryFindResource("filePathTooLong") as string) + "\n" + path);
                        longFile += 1;
                        // longFile reaches 4 on the fourth long path, so the check "> 3" triggers
                        // then.
                        if (longFile > 3)
                        {
                            if (MessageBox.Show((this.TryFindResource("tooMuchLongFile") as string) + "\r\n（"+Glb.dbFilePath+"）","",MessageBoxButton.YesNo,MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                Glb.tableConfigRecentLibrary.funcDelete(Glb.columnRecentLibraryFullPath, Glb.dbFilePath);
                                closeDB();
                                // closeDB clears lstData, the collection being enumerated, so
                                // returning at once keeps the foreach from continuing over a
                                // modified collection.
                                return;
                            }
                            else
                            {
                                longFile = 0;
                            }
                        }
                        continue;
                    }
                    // The forward-slash path from getFullPath is accepted by FileInfo on Windows.
                    if (!new FileInfo(item.getFullPath()).Exists)
                    {
                        funcFileNotExist();
                        // The dialog's callback rebuilds lstData through
                        // refreshDataBySelectedLabel, so the loop must end here and not go on over
                        // the replaced rows.
                        return;
                    }
                }
                catch (Exception) { }
            }
        }

        private void funcFileNotExist()
        {
            // The callback is registered before ShowDialog so it can fire while the modal dialog
            // is open.
            FileNotExist subWindow = new FileNotExist();
            subWindow.TransfEvent += new FileNotExist.TransfDelegate(callBackMethodFileNotExist);
            subWindow.ShowDialog();
        }


        private void funcFileNotExist(string fullPath)
        {
            funcFileNotExist();
        }

        //删除文件后
        private void callBackMethodFileNotExist()
        {
            //检测文件是否存在
            refreshDataBySelectedLabel();
        }


        private void ButtonDeleteFile_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridDetail.SelectedIndex < 0)
            {
                MessageBox.Show("请先选择需要删除的文件");
                return;
            }
        }


        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // The button ignores empty text, whereas Enter in the box runs funcSearch anyway.
            if (TextBoxSearch.Text.Length == 0)
            {
                return;
            }
            funcSearch();
        }


        private void Text_BoxSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // An empty search string is contained in every path, so no rows are removed, and
                // the database queries below then run with an empty or "%%" pattern.
                funcSearch();
            }
        }


        private void funcSearch()
        {
            // First narrows the current list to paths containing the text, ignoring case through
            // lowercasing on both sides. It then widens the list with files whose label values or
            // stored path match, skipping any already listed. Added rows get no label summary and
            // are not sorted.
            string strSearch = TextBoxSearch.Text.ToLower();

            // Removing from the end keeps the remaining indices valid while rows are deleted.
            for (int i = lstData.Count - 1; i >= 0; i--)
            {
                if (!lstData[i].getFullPath().ToLower().Contains(strSearch))
                {
                    lstData.RemoveAt(i);
                }
            }

            Glb.tableFixedLabel.funcReadAll();
            for (int index = 0; index < Glb.tableFixedLabel.funcGetDataRows(); index++)
            {
                string ID = Glb.tableFixedLabel.funcGetStringValue(index, Glb.columnFixedLabelLabelID);
                // Label columns are matched with the search text as given, without wildcards,
                // unlike the path query below, which wraps the text in "%".
                Glb.tableFileInformation.funcReadLikeString(("L" + ID), strSearch);
                for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
                {
                    string path = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                    // A relative key is resolved for the comparison and for the constructor, which
                    // is then given a full path. relativePath is set afterwards so that
                    // getPathInDb turns it back into the stored key.
                    bool bolRelative = funcCheckPathRelative(path);
                    if (bolRelative)
                    {
                        path = Glb.getFullPath(path);
                    }
                    if (!funcCheckPathExist(path))
                    {
                        lstData.Add(new clsData(path) { relativePath = bolRelative });
                    }
                }
            }

            // The path column is matched with "%text%" so that any stored path containing the text
            // is found.
            Glb.tableFileInformation.funcReadLikeString(Glb.columnFileInformationFullPath, "%" + strSearch + "%");
            for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
            {
                string path = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                bool bolRelative = funcCheckPathRelative(path);
                if (bolRelative)
                {
                    path = Glb.getFullPath(path);
                }
                if (!funcCheckPathExist(path))
                {
                    lstData.Add(new clsData(path) { relativePath = bolRelative });
                }
            }
            // The list now shows search results until the close button reloads it from the tree
            // selection.
            ButtonCloseSearch.Visibility = Visibility.Visible;
        }


        //搜索标签
        private List<string> funcSearchLabel(string ID, string label)
        {
            // Turns a label ID and a shown value into a query on the "L"+ID column and returns the
            // matching database paths, relative or absolute as stored. An empty value means the
            // label-name node was chosen.
            List<string> lstPath = new List<string>();
            // The label's type decides how the shown value is matched against the stored one.
            string type = Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabelID, ID, Glb.columnFixedLabelLabelType);
            if (label.Length==0)
            {
                Glb.tableFileInformation.funcRead(("L" + ID), "like", "");
            }
            else if (type.Equals(Glb.boolInDB))
            {
                // The shown text is mapped back to storage: only boolTextYes selects "true", and
                // any other text selects "false".
                if (label.Equals(Glb.boolTextYes))
                {
                    Glb.tableFileInformation.funcRead(("L" + ID), "true");
                }
                else
                {
                    Glb.tableFileInformation.funcRead(("L" + ID), "false");
                }
            }
            else
            {
                // Non-bool values must match exactly, unlike the substring patterns used by
                // search.
                Glb.tableFileInformation.funcRead(("L" + ID), "equal", label);
            }
            for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
            {
                string path = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                lstPath.Add(path);
            }
            return lstPath;
        }

        private void ButtonAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            // Opened with Show rather than ShowDialog, so the main window stays usable and the
            // callback can arrive at any later time.
            AdvancedSearch subWindow = new AdvancedSearch();
            subWindow.TransfEvent += new AdvancedSearch.TransfDelegate(callBackMethodSearch);
            subWindow.Show();
        }


        /// <summary>
        /// Resolves relative paths in the caller's list in place, rebuilds the full root-folder
        /// list, and keeps only rows whose path is in the results. Files outside the root folders
        /// therefore never appear. Because rows are only removed, the sort from funcRefreshData is
        /// kept.
        /// </summary>
        private void callBackMethodSearch(List<string> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (funcCheckPathRelative(lst[i]))
                {
                    lst[i] = Glb.getFullPath(lst[i]);
                }
            }
            funcRefreshData();
            // Removal runs from the end so the remaining indices stay valid.
            for (int i = lstData.Count - 1; i >= 0; i--)
            {
                if (!lst.Contains(lstData[i].getFullPath())) {
                    lstData.RemoveAt(i);
                }
            }
            // Label summaries are merged after filtering, so only the remaining rows are updated.
            updateLabelFromDbToData();
        }

        private void ButtonLabelAdd_Click(object sender, RoutedEventArgs e)
        {
            funcAddNewLabel();
        }

        //添加自己输入的标签
        private void ComboBoxNewLabel_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                funcAddNewLabel();
            }
        }


        //添加自己输入的标签
        private void funcAddNewLabel()
        {
            // A new value needs both a selected file and a chosen label.
            if (DataGridDetail.SelectedIndex<0)
            {
                return;
            }
            if(ComboBoxFixedLabel.SelectedIndex<0)
            {
                return;
            }
            // The combo position maps to the label ID through the parallel lstID list.
            string ID = lstID[ComboBoxFixedLabel.SelectedIndex];
            string labelNew = ComboBoxNewLabel.Text;
            // The label grid is updated before the database write; updateLabel then writes the
            // value for every selected row, not only the one shown.
            lstCurrentLabel.Add(new clsLabel(lstID[ComboBoxFixedLabel.SelectedIndex], ComboBoxNewLabel.Text));
            updateLabel(lstID[ComboBoxFixedLabel.SelectedIndex], ComboBoxNewLabel.Text);
            // Recomputes the summaries and then rebinds the grid, since rows raise no change
            // notifications.
            updateLabelFromDbToData();
            refreshDatagrid();
            // The tree gets the new value as a child without a full rebuild.
            funcLabelTreeAdd(ID, labelNew);
        }


        //获取选中项目
        private bool GetMultiRowNum(DataGrid dg, out int[] rowIndex)
        {
            //清空当前行号
            rowIndex = new int[dg.SelectedItems.Count];
            // Returns false, with an empty array, when no cells are selected; the array is sized
            // before that check.
            if (dg != null && dg.SelectedCells.Count > 0)
            {
                for (int i=0;i< dg.SelectedItems.Count;i++)
                {
                    // IndexOf scans the items, so collecting k selected rows costs about k times
                    // the row count.
                    rowIndex[i] = dg.Items.IndexOf(dg.SelectedItems[i]);
                }
                return true;
            }
            return false;
        }


        //更新labelIndex号标签
        private void updateLabel(string ID, string label)
        {
            // The label's type is read once and applies to every selected file.
            string type = Glb.tableFixedLabel.funcGetStringValue(
                Glb.columnFixedLabelLabelID, 
                ID, 
                Glb.columnFixedLabelLabelType);
            // Each selected file gets the same value in the "L"+ID column, keyed by its database
            // path.
            foreach (int index in lstSelectedDataIndex)
            {
                string fullPath = lstData[index].getPathInDb();
                Glb.tableFileInformation.funcReadLikeString(Glb.columnFileInformationFullPath, fullPath);
                // A file with no table row yet gets one holding only its path, so the update below
                // has a row to change.
                if (Glb.tableFileInformation.funcGetDataRows() == 0)
                {
                    List<string> lstColumn = new List<string>();
                    List<string> lstValue = new List<string>();
                    lstColumn.Add(Glb.columnFileInformationFullPath);
                    lstValue.Add(fullPath);
                    Glb.tableFileInformation.funcWriteValue(lstColumn, lstValue);
                }
                // Only the first choice that funcSetComboBoxLabelToBool offers stores "true"; any
                // other text, including an empty one, stores "false".
                if (type.Equals(Glb.boolInDB))
                {
                    if (label.Equals("是"))
                    {
                        Glb.tableFileInformation.funcUpdate(Glb.columnFileInformationFullPath, fullPath, ("L" + ID), "true");
                    }
                    else
                    {
                        Glb.tableFileInformation.funcUpdate(Glb.columnFileInformationFullPath, fullPath, ("L" + ID), "false");
                    }
                }
                else
                {
                    // A text value is written as given, and an empty text leaves the column empty.
                    Glb.tableFileInformation.funcUpdateString(Glb.columnFileInformationFullPath, fullPath, ("L" + ID), label);
                }
            }
        }


        private void DataGridDetailMenuOpen_Click(object sender, RoutedEventArgs e)
        {
            // Unlike funcOpenFile, a missing file is ignored here without a dialog.
            int index = DataGridDetail.SelectedIndex;
            if (index >= 0 && new FileInfo(lstData[index].FullPath).Exists)
            {
                System.Diagnostics.Process.Start(lstData[index].FullPath);
            }
        }

        private void DataGridDetailMenuRename_Click(object sender, RoutedEventArgs e)
        {
            int index = DataGridDetail.SelectedIndex;
            if (index >= 0 && new FileInfo(lstData[index].FullPath).Exists)
            {
                // The rename dialog is modal, so the selection used by funcOnFileRename is the one
                // shown here, unless the dialog changes it.
                DialogInput subWindow = new DialogInput();
                subWindow.TransfEvent += new DialogInput.TransfDelegate(funcOnFileRename);
                string title = this.TryFindResource("menuRename") as string;
                subWindow.Title = title;
                // The dialog starts with the current file name, extension included.
                subWindow.inputString = lstData[index].Name;
                subWindow.ShowDialog();
            }
        }


        //重命名文件。fileName->文件名（不带路径）
        private void funcOnFileRename(string txt)
        {
            // The row is taken from the current selection when the dialog raises its event.
            int index = DataGridDetail.SelectedIndex;
            string path = lstData[index].getFullPath();
            string name = lstData[index].Name;
            string path_in_db = lstData[index].getPathInDb();
            // Only the last segment is replaced, so a folder whose name contains the file name
            // keeps it; e.g. "D:/a/a/a" renamed to "b" gives "D:/a/a/b".
            string pathNew = path.Substring(0, path.Length - name.Length) + txt;
            bool relativePath = lstData[index].relativePath;
            FileInfo fileRename = new FileInfo(lstData[index].FullPath);
            // MoveTo throws if the target exists or the name is invalid. Nothing here catches
            // that, so the exception reaches the dialog's event call. On success the FileInfo
            // instance reports the new path.
            fileRename.MoveTo(pathNew);
            // Replaces the row object so Name, Extension and the date strings are re-read from the
            // renamed file; the constructor takes the path in its stored form.
            lstData[index] = new clsData(relativePath ? Glb.getRelativePath(fileRename.FullName) : fileRename.FullName, relativePath);
            // Rows are fetched by matching the old name, then filtered by exact equality with the
            // old database path. Updating that row's key keeps its label columns attached to the
            // renamed file. A file that never had a row gets no update.
            Glb.tableFileInformation.funcReadLikeString(Glb.columnFileInformationFullPath, name);
            for (int i = 0; i < Glb.tableFileInformation.funcGetDataRows(); i++)
            {
                string path_db = Glb.tableFileInformation.funcGetStringValue(i, Glb.columnFileInformationFullPath);
                if (path_db.Equals(path_in_db))
                {
                    // The key stays in the same form, relative or absolute, as before the rename.
                    if (lstData[index].relativePath)
                    {
                        Glb.tableFileInformation.funcUpdateString(
                            Glb.columnFileInformationFullPath, 
                            path_db, 
                            Glb.columnFileInformationFullPath,
                            Glb.getRelativePath(pathNew));
                        break;
                    }
                    else
                    {
                        Glb.tableFileInformation.funcUpdateString(
                            Glb.columnFileInformationFullPath,
                            path_db,
                            Glb.columnFileInformationFullPath,
                            pathNew);
                        break;
                    }
                }
            }
            // Reselecting the row runs the selection handler, which refreshes the detail panes for
            // the new name.
            DataGridDetail.SelectedIndex = index;
        }

        private void DataGridDetailMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            // Works on the single focused row, not on every selected row.
            int index = DataGridDetail.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(lstData[index].FullPath);
            if (fileInfo.Exists)
            {
                if (MessageBox.Show((this.TryFindResource("deleteFileMsg") as string)+"\r\n" + fileInfo.FullName, "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // The label row is removed before the file is deleted, and a failed delete
                    // does not put it back.
                    Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, lstData[index].getPathInDb());
                    try
                    {
                        fileInfo.Delete();
                        // Reloading the list under the current tree selection drops the deleted
                        // file.
                        refreshDataBySelectedLabel();
                        // The previous row is reselected; deleting the first row leaves no selection.
                        if (index > 0)
                        {
                            DataGridDetail.SelectedIndex = index - 1;
                        }
                    }
                    catch (Exception) { MessageBox.Show((this.TryFindResource("deleteFailedMsg") as string)); }
                }
            }
        }


        private void turnToFolder()
        {
            // Hands the file's containing directory to Process.Start; the path comes from FullPath
            // even if the file itself is gone.
            int index = DataGridDetail.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            FileInfo file = new FileInfo(lstData[index].FullPath);
            System.Diagnostics.Process.Start(file.Directory.ToString());
        }
        

        private void DataGridDetailMenuFolder_Click(object sender, RoutedEventArgs e)
        {
            turnToFolder();
        }


        private void MenuFileOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            turnToFolder();
        }
        

        private void ListBoxLabelMenuDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        private void callBackMethodSelectRecord(string[] selectedNameFullPath)
        {
        }


        //打开相关文件
        private void ListBoxRelatedFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The list box is bound to lstRelativeFile, so its index addresses the same entry.
            int index = ListBoxRelatedFile.SelectedIndex;
            if (index<0)
            {
                return;
            }
            funcOpenFile(lstRelativeFile[index].FullPath);
        }

        private void ListBoxRelatedFileMenuDelete_Click(object sender, RoutedEventArgs e) { }

        //打开新数据库
        private void MenuItemFileNew_Click(object sender, RoutedEventArgs e)
        {
            // Creates a new library: the chosen file is deleted if present, a template is written
            // there, and it is opened. The root-folder dialog then comes up so the new library has
            // files to list. With the resource "Library" and an extension ".db", the filter reads
            // "Library(.db)|*.db".
            string filter = this.TryFindResource("library") as string;
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = filter+"("+Glb.dbFileExtension+")|*"+Glb.dbFileExtension;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string dbFullPath = dialog.FileName;
                FileInfo dbInfo = new FileInfo(dbFullPath);
                if (dbInfo.Exists)
                {
                    // SaveFileDialog asks before overwriting by default, so an existing file is
                    // deleted only after that confirmation.
                    dbInfo.Delete();
                }
                Glb.newTemplate(dbFullPath);
                Glb.dbFilePath = dbFullPath;
                Glb.funcDbIni();
                Properties.Settings.Default.defaultDBPath = dbFullPath;
                Properties.Settings.Default.Save();
                // The tree is emptied before opening the library, so no node of the previous
                // library is selected while the new one loads.
                TreeViewLabels.Items.Clear();
                funcOpenLibrary(dbFullPath);
                // The dialog is modal, and its callback reloads the list from the roots just set.
                funcSetRootFolder();
            }
        }


        private void MenuItemFileOpen_Click(object sender, RoutedEventArgs e)
        {
            string title = this.TryFindResource("library") as string;
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            // Unlike the save dialogs, this filter shows only the resource text, with no extension
            // in brackets.
            dialog.Filter = (title) + "|*" + Glb.dbFileExtension;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string dbFullPath = dialog.FileName;
                funcOpenLibrary(dbFullPath);
            }
        }


        /// <summary>
        /// Inserts or updates the library's row with the current time. A path already in the table
        /// gets its open time refreshed; a new path gets a row with both columns.
        /// </summary>
        private void funcAddRecentLibrary(string fullPath)
        {
            // DateTime.Now is already local, so ToLocalTime leaves it unchanged. ToString uses the
            // current culture's format, which is also the text embedded in the delete condition
            // below.
            DateTime currentTime = DateTime.Now;
            // The path is matched as given, with no wildcards added.
            Glb.tableConfigRecentLibrary.funcReadLikeString(Glb.columnRecentLibraryFullPath, fullPath);
            if (Glb.tableConfigRecentLibrary.funcGetDataRows() > 0)
            {
                Glb.tableConfigRecentLibrary.funcUpdateString(
                    Glb.columnRecentLibraryFullPath,
                    fullPath,
                    Glb.columnRecentLibraryOpenTime,
                    currentTime.ToLocalTime().ToString());
            }
            else
            { 
                List<string> lstColumn = new List<string> { Glb.columnRecentLibraryFullPath, Glb.columnRecentLibraryOpenTime };
                List<string> lstValue = new List<string> { fullPath, currentTime.ToLocalTime().ToString() };
                Glb.tableConfigRecentLibrary.funcWriteValue(lstColumn, lstValue);
            }


            // Keeps only the recentLibraryNum most recent libraries in the table: after sorting by
            // open time descending, every row older than the last kept one is deleted. Entries with
            // the same time as that row survive.
            int recentLibraryNum = Properties.Settings.Default.recentLibraryNum;
            Glb.tableConfigRecentLibrary.funcReadAll(Glb.columnRecentLibraryOpenTime,true);
            if (Glb.tableConfigRecentLibrary.funcGetDataRows() >= recentLibraryNum)
            {
                // After the descending sort, row recentLibraryNum-1 is the oldest one to keep. For
                // example, with 5 kept and 7 rows, the 5th row's time is the cutoff and the two
                // older rows are deleted.
                string time = Glb.tableConfigRecentLibrary.funcGetStringValue(recentLibraryNum - 1, Glb.columnRecentLibraryOpenTime);
                string condition = Glb.columnRecentLibraryOpenTime + " < #" + time + "#";
                Glb.tableConfigRecentLibrary.funcDelete(condition);
            }
        }


        //刷新最近打开菜单
        private void funcRefreshRecentLibraryMenu()
        {
            // The first two entries of the Open menu are fixed and kept; everything after them is
            // removed and rebuilt.
            for (int i=MenuItemOpen.Items.Count-1;i> 1;i--)
            {
                MenuItemOpen.Items.RemoveAt(i);
            }
            lstRecentLibrary.Clear();
            ListBoxRecentDatabase.Items.Clear();
            int recentLibraryNum = Properties.Settings.Default.recentLibraryNum;
            Glb.tableConfigRecentLibrary.funcReadAll(Glb.columnRecentLibraryOpenTime, true);
            // At most recentLibraryNum entries are shown, even when ties in open time left more
            // rows in the table.
            for (int i = 0; i < Glb.tableConfigRecentLibrary.funcGetDataRows() && i < recentLibraryNum; i++)
            {
                string fullPath = Glb.tableConfigRecentLibrary.funcGetStringValue(i, Glb.columnRecentLibraryFullPath);
                MenuItem item = new MenuItem();
                item.Header = fullPath;
                item.Click += funcMenuItemOpenClick;
                // Each entry is inserted at position 2, so later ones push earlier ones down. With
                // A newest, then B and C, the menu shows C, B, A, while the list box and
                // lstRecentLibrary hold A, B, C.
                MenuItemOpen.Items.Insert(2, item);
                lstRecentLibrary.Add(fullPath);
                FileInfo libFile = new FileInfo(fullPath);
                // The list box shows only the file name without its extension, while
                // lstRecentLibrary keeps the full path for index lookups.
                ListBoxRecentDatabase.Items.Add(Path.GetFileNameWithoutExtension(libFile.Name));
            }
        }


        private void funcMenuItemOpenClick(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            // funcOpenLibrary already records and refreshes the recent list, so the two calls
            // after it do the same work a second time. A missing library is refused and not
            // recorded again.
            funcOpenLibrary(item.Header.ToString());
            if (Glb.dbFilePath.Equals(item.Header.ToString()))
            {
                funcAddRecentLibrary(item.Header.ToString());
                funcRefreshRecentLibraryMenu();
            }
        }


        private void BnRootFolder_Click(object sender, RoutedEventArgs e)
        {
            funcSetRootFolder();
        }


        private void funcSetRootFolder()
        {
            // The dialog is modal; its callback reloads the file list from the roots as they stand
            // now.
            RootFolderSettings subWindow = new RootFolderSettings();
            subWindow.TransfEvent += new RootFolderSettings.TransfDelegate(callBackMethodRootFolder);
            subWindow.ShowDialog();
        }


        private void callBackMethodRootFolder()
        {
            funcRefreshData();
        }


        private void ListBoxLabelMenuDelete_Click_1(object sender, RoutedEventArgs e)
        {
            if (DataGridLabel.SelectedIndex < 0)
            {
                return;
            }
            // The ID is read before RemoveAt, because removing the row shifts or clears
            // DataGridLabel's selection.
            string ID = lstCurrentLabel[DataGridLabel.SelectedIndex].ID;
            lstCurrentLabel.RemoveAt(DataGridLabel.SelectedIndex);
            // Clearing writes an empty value into that label's column for every selected file, not
            // only the one shown.
            foreach (int index in lstSelectedDataIndex)
            {
                Glb.tableFileInformation.funcUpdateString(Glb.columnFileInformationFullPath, lstData[index].getPathInDb(), ("L" + ID), "");
            }
            // Rebuilding the tree drops value nodes that no file holds any more, then the label
            // pane is redrawn for the first selected row.
            funcRefreshLabelList();
            funcShowLabelDetail(lstSelectedDataIndex[0]);
        }


        private void funcUpdateRecentLabel(string label)
        {
            // Delete followed by insert keeps one row per label, carrying its latest use time.
            Glb.tableRecentLabel.funcDelete(Glb.columnRecentLabelLabel, label);
            List<string> lstColumn = new List<string>();
            List<string> lstValue = new List<string>();
            lstColumn.Add(Glb.columnRecentLabelLabel);
            lstColumn.Add(Glb.columnRecentLabelLastTime);
            lstValue.Add(label);
            // The time is written year first with fixed widths, so text order follows time order;
            // "/" is the current culture's date separator.
            lstValue.Add(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            Glb.tableRecentLabel.funcWriteValue(lstColumn, lstValue);
        }

        private void TreeViewLabels_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Any tree selection change, including one caused by rebuilding the tree, reloads the
            // file list.
            refreshDataBySelectedLabel();
        }


        private void MenuItemSetFixedLabel_Click(object sender, RoutedEventArgs e)
        {
            setFixedLabel();
        }


        private void ButtonSetFixedLabel_Click_1(object sender, RoutedEventArgs e)
        {
            setFixedLabel();
        }


        private void setFixedLabel()
        {
            // The dialog is modal; its callback rebuilds both the tree and the label combo so that
            // they match the edited definitions.
            FixedLabesSettings subWindow = new FixedLabesSettings();
            subWindow.TransfEvent += new FixedLabesSettings.TransfDelegate(
                callBackMethodSetFixedLabel);
            subWindow.ShowDialog();
        }


        private void callBackMethodSetFixedLabel()
        {
            // The tree is rebuilt first, then the combo and lstID are refilled together.
            funcRefreshLabelList();
            funcRefreshFixedLabel();
        }


        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        //选中固定标签更新可选项目
        private void ComboBoxFixedLabel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // funcRefreshFixedLabel clears the combo before lstID, so the selection change raised
            // during that clear arrives at -1 and returns here before lstID can be indexed.
            int index = ComboBoxFixedLabel.SelectedIndex;
            if (index<0 || lstID.Count==0)
            {
                return;
            }
            // The suggestions are rebuilt for the chosen label each time the selection changes.
            ComboBoxNewLabel.Text = "";
            ComboBoxNewLabel.Items.Clear();
            if (Glb.tableFixedLabel.funcGetStringValue(
                Glb.columnFixedLabelLabelID,
                lstID[index],
                Glb.columnFixedLabelLabelType).Equals(Glb.boolInDB))
            {
                // Bool labels offer only the two fixed choices, and free text is turned off.
                funcSetComboBoxLabelToBool();
            }
            else
            {
                // The label is found again by comparing names with the combo text, so when two
                // labels share a name, the first in index order supplies the suggestions.
                Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
                int maxCount = Glb.tableFixedLabel.funcGetDataRows();
                for (int i = 0; i < maxCount; i++)
                {
                    string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);

                    if (label.Equals(ComboBoxFixedLabel.Items[index].ToString()))
                    {
                        string ID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
                        // Rows are loaded with an empty pattern, and empty values are skipped
                        // below, so only values in use become suggestions.
                        Glb.tableFileInformation.funcReadLikeString(("L" + ID), "");
                        for (int j = 0; j < Glb.tableFileInformation.funcGetDataRows(); j++)
                        {
                            label = Glb.tableFileInformation.funcGetStringValue(j, ("L" + ID));
                            if (label.Length != 0)
                            {
                                bool hasFlag = false;
                                // A linear duplicate check keeps each distinct value once, in the
                                // order of first appearance.
                                for (int k = 0; k < ComboBoxNewLabel.Items.Count; k++)
                                {
                                    if (ComboBoxNewLabel.Items[k].ToString().Equals(label))
                                    {
                                        hasFlag = true;
                                        break;
                                    }
                                }
                                if (!hasFlag)
                                {
                                    ComboBoxNewLabel.Items.Add(label);
                                }
                            }
                        }
                        break;
                    }

                }
                // Other label types accept free text, so a new value can be typed as well as
                // picked.
                ComboBoxNewLabel.IsEditable = true;
            }
            // Picking the first suggestion fills the text box, so Enter or the add button can use
            // it straight away.
            if (ComboBoxNewLabel.Items.Count>0 && ComboBoxNewLabel.SelectedIndex<0)
            {
                ComboBoxNewLabel.SelectedIndex = 0;
            }
        }


        private void funcSetComboBoxLabelToBool()
        {
            // The order matters: updateLabel stores "true" only for the first of these two
            // choices.
            ComboBoxNewLabel.Items.Clear();
            ComboBoxNewLabel.Items.Add("是");
            ComboBoxNewLabel.Items.Add("否");
            ComboBoxNewLabel.IsEditable = false;
        }


        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutBox1 about = new AboutBox1();
            about.ShowDialog();
        }


        //另存当前数据库
        private void MenuItemSaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Saving as copies the current library file to the chosen path and opens the copy; the
            // original file is left unchanged.
            FileInfo oldFile = new FileInfo(Glb.dbFilePath);
            if (!oldFile.Exists)
            {
                MessageBox.Show("Current library error.");
                return;
            }
            string title = this.TryFindResource("library") as string;
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = title + "(" + Glb.dbFileExtension + ")|*" + Glb.dbFileExtension;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string dbFullPath = dialog.FileName;
                FileInfo dbInfo = new FileInfo(dbFullPath);
                // FileInfo.CopyTo without the overwrite flag throws if the target exists, hence
                // the delete first, after the dialog's own overwrite prompt.
                if (dbInfo.Exists)
                {
                    dbInfo.Delete();
                }
                oldFile.CopyTo(dbFullPath);
                funcOpenLibrary(dbFullPath);
                funcAddRecentLibrary(dbFullPath);
                funcRefreshRecentLibraryMenu();
            }
        }

        private void TreeViewLabelsMenuSetFixedLabel_Click(object sender, RoutedEventArgs e)
        {
            FixedLabesSettings subWindow = new FixedLabesSettings();
            subWindow.TransfEvent += new FixedLabesSettings.TransfDelegate(
                callBackMethodSetFixedLabel);
            subWindow.ShowDialog();
        }


        //删除最近打开数据库链接
        private void ListBoxRecentDatabaseMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the recent-list entry; the library file stays on disk.
            int index = ListBoxRecentDatabase.SelectedIndex;
            if (index<0)
            {
                return;
            }
            string fullPath = lstRecentLibrary[index];
            Glb.tableConfigRecentLibrary.funcDelete(Glb.columnRecentLibraryFullPath, fullPath);
            funcRefreshRecentLibraryMenu();
        }


        private void ListBoxRecentDatabase_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        { 
            // Opening from the list goes through funcOpenLibrary, which refuses a missing file and
            // leaves the current library open.
            if (ListBoxRecentDatabase.SelectedIndex >=0)
            {
                funcOpenLibrary(lstRecentLibrary[ListBoxRecentDatabase.SelectedIndex]);
            }
        }


        //删除最近打开
        private void ListBoxRecentDatabaseMenuDeleteDB_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the library file itself after confirmation and removes it from the recent
            // list.
            int index = ListBoxRecentDatabase.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            string fullPath = lstRecentLibrary[index];
            string message = this.TryFindResource("deleteLibraryMsg") as string;
            string caption = this.TryFindResource("deleteLibrary") as string;
            if (MessageBox.Show(message + "\r\n（"+fullPath+"）", caption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // The current library is closed first so that its connection is released before
                // the file is deleted.
                if (fullPath.Equals(Glb.dbFilePath))
                {
                    closeDB();
                }

                FileInfo fileInfo = new FileInfo(fullPath);
                // FileInfo.Delete does not treat an absent file as an error; a locked file throws,
                // which is not caught here.
                fileInfo.Delete();
                Glb.tableConfigRecentLibrary.funcDelete(Glb.columnRecentLibraryFullPath, fullPath);
                funcRefreshRecentLibraryMenu();
            }
        }


        private void ComboBoxSortColumn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The constructor sets this index before any library is loaded, so the reload is
            // skipped while tableFileInformation is still null. The choice is saved either way.
            if (ComboBoxSortColumn.SelectedIndex>=0)
            {
                if (Glb.tableFileInformation!= null)
                {
                    refreshDataBySelectedLabel();
                }
                Properties.Settings.Default.sortColumn = ComboBoxSortColumn.SelectedIndex;
                Properties.Settings.Default.Save();
            }
        }


        private void CheckBoxSortReverse_Click(object sender, RoutedEventArgs e)
        {
            // The list is resorted right away, because funcSortData reads the checkbox itself; the
            // saved value only matters at the next start.
            refreshDataBySelectedLabel();
            Properties.Settings.Default.sortReverse = (bool)CheckBoxSortReverse.IsChecked;
            Properties.Settings.Default.Save();
        }


        private void MenuItemSettings_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal; its callback names the changed setting, and only
            // "RecentLibraryNum" is acted on here.
            UserConfig subWindow = new UserConfig();
            subWindow.TransfEvent += new UserConfig.TransfDelegate(callBackMethodUserConfig);
            subWindow.ShowDialog();
        }


        private void callBackMethodUserConfig(string setItem)
        {
            if (setItem.Equals("RecentLibraryNum"))
            {
                funcRefreshRecentLibraryMenu();
            }
        }


        //打开当前文件列表的所有文件
        private void openAllFile()
        {
            // Asks first when the list has more rows than maxOpenFile allows. Even after Yes, only
            // that many rows are opened, from the top of the current order. For example, with a
            // limit of 10 and 25 rows, rows 0 to 9 are opened; missing files are skipped silently
            // but still count toward the limit.
            int OpenFileNum = Properties.Settings.Default.maxOpenFile;
            if (lstData.Count > OpenFileNum)
            {
                string text = this.TryFindResource("tooMuchFileOpenMsg1") as string;
                string caption = this.TryFindResource("tooMuchFileOpenMsg2") as string;
                if (MessageBox.Show((text) + " " + OpenFileNum.ToString() + " " + (caption), "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            for (int i = 0; i < OpenFileNum && i < lstData.Count; i++)
            {
                if (new FileInfo(lstData[i].FullPath).Exists)
                {
                    System.Diagnostics.Process.Start(lstData[i].FullPath);
                }
            }
        }


        private void ButtonOpenAllFile_Click(object sender, RoutedEventArgs e)
        {
            openAllFile();
        }


        private void MenuFileOpenAll_Click(object sender, RoutedEventArgs e)
        {
            openAllFile();
        }


        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            closeDB();
        }


        private void closeDB()
        { 
            // Clearing the path makes later comparisons against Glb.dbFilePath fail for every
            // library. Only the file-information connection is closed here; the other Glb tables,
            // the label grid and the related-file list are left as they are.
            Glb.dbFilePath = "";
            if (Glb.tableFileInformation != null)
            {
                Glb.tableFileInformation.closeConn();
            }
            lstData.Clear();
            TreeViewLabels.Items.Clear();
            ListBoxFileDetail.Items.Clear();           
        }


        private void ButtonCloseSearch_Click(object sender, RoutedEventArgs e)
        {
            // Leaving search reloads the list for the current tree node, discarding the search
            // results.
            refreshDataBySelectedLabel();
            ButtonCloseSearch.Visibility = Visibility.Hidden;
        }

        private void ButtonRefreshData_Click(object sender, RoutedEventArgs e)
        {
            refreshDataBySelectedLabel();
        }

        private void MenuItemLanguageEnglish_Click(object sender, RoutedEventArgs e)
        {
            changeLanguage(0);
        }

        private void MenuItemLanguageChinese_Click(object sender, RoutedEventArgs e)
        {
            changeLanguage(1);
        }


        private void changeLanguage(int index)
        {
            // Loads EN.xaml for 0 and CN.xaml for 1, relative to the application.
            string url = "";
            if (index == 0)
            {
                url = "Resources\\EN.xaml";
            }
            else if (index == 1)
            {
                url = "Resources\\CN.xaml";
            }
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri(url, UriKind.Relative);
            // All merged dictionaries are replaced by the chosen one. Elements bound with
            // DynamicResource update at once. Texts already copied into Glb, such as the yes/no
            // strings, keep the language they had when the constructor ran.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(rd);
            // The index is saved so the constructor applies the same language at the next start.
            Properties.Settings.Default.languageIndex = index;
            Properties.Settings.Default.Save();
        }
        

        //清除选中文件的标签
        private void clearTagSelectedFile()
        {
            // Deletes each selected file's whole table row, so every label of that file goes, and
            // blanks its summary. The label tree is not rebuilt here.
            foreach(int index in lstSelectedDataIndex)
            {
                Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, lstData[index].getPathInDb());
                lstData[index].Labels = "";
            }
            lstCurrentLabel.Clear();
            refreshDatagrid();
        }


        private void DataGridDetailMenuClearLabels_Click(object sender, RoutedEventArgs e)
        {
            clearTagSelectedFile();
        }

        private void MenuLabelClearSelected_Click(object sender, RoutedEventArgs e)
        {
            clearTagSelectedFile();
        }

        private void MenuFileOpenSelected_Click(object sender, RoutedEventArgs e)
        {
            // Asks first when more files are selected than maxOpenFile. Files are opened in
            // selection order, and the loop stops once that many rows have been handled, missing
            // files included. For example, with a limit of 3 and a missing second file, only the
            // first and third are opened.
            int OpenFileNum = Properties.Settings.Default.maxOpenFile;
            if (lstSelectedDataIndex.Count>OpenFileNum)
            {
                string text = this.TryFindResource("tooMuchFileOpenMsg1") as string;
                string caption = this.TryFindResource("tooMuchFileOpenMsg2") as string;
                if (MessageBox.Show((text) +" "+OpenFileNum.ToString() +" "+( caption), "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            int i = 0;
            foreach (int index in lstSelectedDataIndex)
            {
                if (new FileInfo(lstData[index].FullPath).Exists)
                {
                    System.Diagnostics.Process.Start(lstData[index].FullPath);
                }
                i += 1;
                if (i>= OpenFileNum)
                {
                    return;
                }
            }
        }

        private void callBackMethodRegistration()
        {
            // Rechecks verification after the registration dialog reports back, and hides the
            // upgrade button if it now passes.
            if (Glb.checkVerificationCode())
            {
                buttonProVersion.Visibility = Visibility.Hidden;
            }
        }


        private void buttonProVersion_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, with the same callback as the verification menu.
            RegistrationInfo subWindow = new RegistrationInfo();
            subWindow.TransfEvent += new RegistrationInfo.TransfDelegate(
                callBackMethodRegistration);
            subWindow.ShowDialog();
        }

        private void MenuVerification_Click(object sender, RoutedEventArgs e)
        {
            // The same modal registration dialog and callback as the upgrade button.
            RegistrationInfo subWindow = new RegistrationInfo();
            subWindow.TransfEvent += new RegistrationInfo.TransfDelegate(
                callBackMethodRegistration);
            subWindow.ShowDialog();
        }

        private void ButtonSetFixedLabel_Click(object sender, RoutedEventArgs e)
        {
            // The same modal dialog and callback as setFixedLabel.
            FixedLabesSettings subWindow = new FixedLabesSettings();
            subWindow.TransfEvent += new FixedLabesSettings.TransfDelegate(
                callBackMethodSetFixedLabel);
            subWindow.ShowDialog();
        }


        //文件列表中的一行数据
        public class clsData
        {
            /// <summary>
            /// One row of the file grid, shown by property name. These are plain properties with no
            /// change notification, so an edit only shows after refreshDatagrid.
            /// </summary>
            public string Name { get; set; }
            public string Extension { get; set; }
            public string FullPath { get; set; }
            public string LabelID { get; set; }
            /// <summary>
            /// Comma-joined values of the file's non-bool labels, filled in by
            /// updateLabelFromDbToData.
            /// </summary>
            public string Labels { get; set; }
            /// <summary>
            /// Time strings in a year-first pattern, so funcSortData can order them with
            /// String.Compare.
            /// </summary>
            public string CreationTime { get; set; }
            public string LastWriteTime { get; set; }
            public string LastAccessTime { get; set; }
            /// <summary>
            /// Stays 0 for a missing file, which sorts it with the smallest files.
            /// </summary>
            public long Length { get; set; }
            public string fileLength { get; set; }
            public bool fileExist { get; set; }
            /// <summary>
            /// True when the library stores this file's key relative to the library; getPathInDb
            /// depends on it.
            /// </summary>
            public bool relativePath { get; set; }

            /// <summary>
            /// The flag text is parsed with bool.TryParse, which accepts "true" and "True";
            /// anything else, including null, gives false.
            /// </summary>
            public clsData(string pathInDb, string relativePath)
            {
                bool bolRelative;
                bool.TryParse(relativePath, out bolRelative);
                ini(pathInDb, bolRelative);
            }

            public clsData(string pathInDb, bool relativePath = false)
            {
                ini(pathInDb, relativePath);
            }

            /// <summary>
            /// Builds a row straight from an enumerated file; relativePath stays false until the
            /// caller sets it.
            /// </summary>
            public clsData(FileInfo file)
            {
                ini(file);
            }

            /// <summary>
            /// For a missing file, only FullPath and fileExist are set, so Name, Extension, the
            /// times and the size text stay null, and Length stays 0. An exception leaves the row
            /// partly filled, with no error reported.
            /// </summary>
            private void ini(FileInfo file)
            {
                try
                {
                    if (file.Exists)
                    {
                        Name = file.Name;
                        Extension = file.Extension;
                        FullPath = file.FullName;
                        // File times are already local, so ToLocalTime keeps them. In the pattern,
                        // "/" is the culture's date separator and HH is the 24-hour clock, so
                        // strings sort in time order.
                        CreationTime = file.CreationTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                        LastWriteTime = file.LastWriteTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                        LastAccessTime = file.LastAccessTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                        fileExist = true;
                        Length = file.Length;
                        fileLength = getFileLengthStr();
                    }
                    else
                    {
                        FullPath = file.FullName;
                        fileExist = false;
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// A relative key is resolved through Glb.getFullPath before the file is inspected; an
            /// absolute key is used as given.
            /// </summary>
            private void ini(string pathInDb, bool relativePath)
            {
                this.relativePath = relativePath;
                string fullPath;
                if (relativePath)
                {
                    fullPath = Glb.getFullPath(pathInDb);
                }
                else
                {
                    fullPath = pathInDb;
                }
                FileInfo file = new FileInfo(fullPath);
                ini(file);
            }

            /// <summary>
            /// Backslashes become forward slashes, the form used for every path comparison in the
            /// window.
            /// </summary>
            public string getFullPath()
            {
                return FullPath.Replace("\\", "/");
            }

            /// <summary>
            /// Gives the key the table uses: the absolute path, or for a relative row the path made
            /// relative by Glb.getRelativePath, always with forward slashes.
            /// </summary>
            public string getPathInDb()
            {
                if (!relativePath)
                {
                    return FullPath.Replace("\\", "/");
                }
                return Glb.getRelativePath(FullPath).Replace("\\", "/");
            }

            public long getLength()
            {
                return Length;
            }

            public string getFileLengthStr()
            {
                // Decimal thresholds with integer division. For example, 2,500,000,000 bytes gives
                // "2GB", 1,500,000 gives "1MB", and 999 stays "999" with no unit.
                string length = Length.ToString();
                if (Length > 1000000000)
                {
                    length = (Length / 1000000000).ToString() + "GB";
                }
                else if (Length > 1000000)
                {
                    length = (Length / 1000000).ToString() + "MB";
                }
                else if (Length > 1000)
                {
                    length = (Length / 1000).ToString() + "KB";
                }
                return length;
            }
        }


        //相关文件
        public class clsRelativeFile
        {
            /// <summary>
            /// Name stays null when the file does not exist.
            /// </summary>
            public string Name { get; set; }
            public string FullPath { get; set; }
            /// <summary>
            /// Starts at 1 and rises once for each further enabled label that links the same file.
            /// </summary>
            public int SearchCount { get; set; }

            public clsRelativeFile(string fullPath)
            {
                FullPath = fullPath;
                SearchCount = 1;
                FileInfo file = new FileInfo(fullPath);
                if (file.Exists)
                {
                    Name = file.Name;
                }
            }
        }


        //固定标签
        public class clsFixedLabel
        {
            public string ID { get; set; }
            public string label { get; set; }
            public string type { get; set; }
            /// <summary>
            /// Raw text of the "used for related files" column; only the exact "false" turns the
            /// label off for related files.
            /// </summary>
            public string usedForRelative { get; set; }

            public clsFixedLabel(string ID)
            {
                this.ID = ID;
            }

            public clsFixedLabel(string ID, string label)
            {
                this.ID = ID;
                this.label = label;
            }

            public clsFixedLabel(string ID, string label, string type)
            {
                this.ID = ID;
                this.label = label;
                this.type = type;
            }

            public clsFixedLabel(string ID, string label, string type, string usedForRelative)
            {
                this.ID = ID;
                this.label = label;
                this.type = type;
                this.usedForRelative = usedForRelative;
            }
        }


        public class clsLabel
        {
            public string ID { get; set; }
            public string fixedLabel { get; set; }
            public string label { get; set; }

            /// <summary>
            /// Stores the label's display name looked up by ID, or "" for an empty ID. A non-empty
            /// ID therefore needs Glb.tableFixedLabel to be open when the object is built.
            /// </summary>
            public clsLabel(string ID, string label)
            {
                this.ID = ID;
                this.label = label;
                if (ID.Length > 0)
                {
                    this.fixedLabel = Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabelID, ID, Glb.columnFixedLabelLabel);
                }
                else
                {
                    this.fixedLabel = "";
                }
            }
        }
    }
}
