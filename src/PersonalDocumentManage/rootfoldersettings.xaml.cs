/*
 * A window for listing, adding, editing and deleting the root folders kept in Glb.tableRootFolder,
 * together with the file records under them in Glb.tableFileInformation. refreshRootFolder reloads
 * lstRootFolder from the table and mirrors its full paths into the list box, so the same index
 * addresses both. Add and edit open RootFolderDetail and take its results through TransfEvent
 * callbacks. Those callbacks write to the tables, reload the list and raise this window's own
 * TransfEvent. Editing first records the old filter entries in lstFilterOld and the stored path in
 * pathSelected, and the edit callback depends on both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace PersonalDocumentManage
{
	/// <summary>
	/// RootFolderSettings.xaml 的交互逻辑
	/// </summary>
	public partial class RootFolderSettings : Window
	{
		/// <summary>
		/// One root folder row. fullPath is already resolved to a full path when relativePath is
		/// the string "true", which is how the flag is stored.
		/// </summary>
		class clsRootFolder
		{
			public string fullPath;
			public string filter;
			public string relativePath;

			public clsRootFolder(string fullPath, string filter,string relativePath)
			{
				this.fullPath = fullPath;
				this.filter = filter;
				this.relativePath = relativePath;
			}
		}

		public delegate void TransfDelegate();
		public event TransfDelegate TransfEvent;

		string strFilter = "";
		public string pathSelected;
		/// <summary>
		/// Index-aligned with listboxRootFolder.Items; selection indices are applied to both.
		/// </summary>
		List<clsRootFolder> lstRootFolder = new List<clsRootFolder>();
		public List<string> lstFilterOld = new List<string>();
		public RootFolderSettings()
		{
			this.InitializeComponent();


			ButtonUpdate.IsEnabled = false;
			ButtonDelete.IsEnabled = false;


			refreshRootFolder();
		}

		private void refreshRootFolder()
		{

			lstRootFolder.Clear();
			Glb.tableRootFolder.funcReadAll();
			int count = Glb.tableRootFolder.funcGetDataRows();
			for (int i = 0; i < count; i++)
			{
				string rootFolder = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRootFolder);
				string strFilter= Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderFilter);
				string relativePath = Glb.tableRootFolder.funcGetStringValue(i, Glb.columnRootFolderRelativePath);
				// Only the exact lowercase "true" counts; adding stores the flag with
				// ToString().ToLower(), which writes "true" or "false".
				if (relativePath.Equals("true"))
				{
					rootFolder = Glb.getFullPath(rootFolder);
				}
				lstRootFolder.Add(new clsRootFolder(rootFolder, strFilter, relativePath));
			}

			listboxRootFolder.Items.Clear();
			foreach (clsRootFolder item in lstRootFolder)
			{
				listboxRootFolder.Items.Add(item.fullPath);
			}

			listboxRootFolder.SelectedIndex =-1;
		}
		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			RootFolderDetail dlg=new RootFolderDetail();
			dlg.addNewFolder = true;
			dlg.TransfEvent += new RootFolderDetail.TransfDelegate(callBackMethodAddNew);
			dlg.ShowDialog();
		}

		/// <summary>
		/// Repeats the dialog's empty-path and blank-filter checks. When relative is chosen, the
		/// path is converted by Glb.getRelativePath before storing, so the row holds that form with
		/// the flag "true".
		/// </summary>
		private void callBackMethodAddNew(string fullPath, string filter,bool relativePath)
		{
			strFilter = filter;
			if (fullPath.Length == 0)
			{
				return;
			}

			if (strFilter.Trim().Length == 0)
			{
				return;
			}

			List<string> lstStr = new List<string>();
			List<string> lstVal = new List<string>();
			lstStr.Add(Glb.columnRootFolderRootFolder);
			lstStr.Add(Glb.columnRootFolderFilter);
			lstStr.Add(Glb.columnRootFolderRelativePath);

			if (relativePath)
			{
				fullPath = Glb.getRelativePath(fullPath);
			}
			lstVal.Add(fullPath);
			lstVal.Add(strFilter);
			lstVal.Add(relativePath.ToString().ToLower());
			Glb.tableRootFolder.funcWriteValue(lstStr, lstVal);

			refreshRootFolder();
			// Raised after the reload so listeners see the new row; the confirmation box comes
			// afterwards.
			TransfEvent();
			MessageBox.Show(TryFindResource("folderAdded") as string);

		}
		private void ListBoxRootFolderMenuDelete_Click(object sender, RoutedEventArgs e)
		{
			funcDeleteRootFolder();
		}

		private void ButtonDelete_Click(object sender, RoutedEventArgs e)
		{
			funcDeleteRootFolder();
		}

		private void funcDeleteRootFolder()
		{
			if (listboxRootFolder.SelectedIndex < 0)
			{
				MessageBox.Show(TryFindResource("footFolderDeleteNotSelect") as string);
				return;
			}

			if (MessageBox.Show(TryFindResource("folderDeleteMsg") as string, "",
				MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
			{
				return;
			}

			// The list box shows full paths; a relative row and its files' rows are stored relative
			// to the library, so the shown path is turned back into that form.
			string folderDelete = listboxRootFolder.Items[listboxRootFolder.SelectedIndex].ToString();
			if (lstRootFolder[listboxRootFolder.SelectedIndex].relativePath.Equals("true"))
			{
				folderDelete = Glb.getRelativePath(folderDelete);
			}
			// The trailing /% makes this a prefix match, deleting file records for everything under
			// the folder, and not under a sibling such as "docs2" for "docs", before the folder row
			// itself.
			Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, folderDelete.TrimEnd('/') + "/%");
			Glb.tableRootFolder.funcDelete(Glb.columnRootFolderRootFolder, folderDelete);


			refreshRootFolder();
			TransfEvent();
		}

		private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
		{
			funcEditRootFolder();
		}

		private void ListBoxRootFolderMenuEdit_Click(object sender, RoutedEventArgs e)
		{
			funcEditRootFolder();
		}

		/// <summary>
		/// Edits go through RootFolderDetail with the path and relative box locked, so only the
		/// filter can change.
		/// </summary>
		private void funcEditRootFolder()
		{
			int index = listboxRootFolder.SelectedIndex;
			if (index < 0)
			{
				ButtonUpdate.IsEnabled = false;

				return;
			}

			RootFolderDetail dlg = new RootFolderDetail();
			dlg.addNewFolder = false;
			string folder = lstRootFolder[index].fullPath;
			dlg.fullPath = folder;
			string oldFilter = lstRootFolder[index].filter;
			dlg.strFilter = oldFilter;
			//以下内容将用来判断是否已经被更改
			lstFilterOld = Glb.funcSplitFilterString(oldFilter);

			bool blnRelative;
			// TryParse accepts "true"; any other stored text leaves blnRelative false.
			bool.TryParse(lstRootFolder[index].relativePath,out blnRelative);
			dlg.relativePath = blnRelative;
			if (blnRelative)
			{
				// pathSelected holds the stored form of the path, relative when flagged, and the
				// edit callback uses it to match rows in both tables.
				pathSelected= Glb.getRelativePath(folder);
			}
			else
			{
				pathSelected = folder;
			}

			dlg.TransfEvent += new RootFolderDetail.TransfDelegate(callBackMethodEdit);
			dlg.ShowDialog();

		}

		/// <summary>
		/// Uses pathSelected and lstFilterOld from funcEditRootFolder rather than its own fullPath
		/// and relativePath arguments, so it must follow that method. The root row's filter is
		/// updated only if no dropped entry has records, or if the user agrees to delete them.
		/// </summary>
		private void callBackMethodEdit(string fullPath, string filter, bool relativePath)
		{
			int countRows = 0;
			string message = "由于更改筛选字符串，包括 ";
			List<string> lst = Glb.funcSplitFilterString(filter);
			// Counts records of each file type dropped from the filter, e.g. old "*.doc|*.pdf" and
			// new "*.pdf" counts paths matching the stored root and a slash, then anything, then ".doc".
			for (int i = 0; i < lstFilterOld.Count; i++)
			{
				if (!lst.Contains(lstFilterOld[i]))
					{
					// The pattern is the stored root, /%, then the filter entry with its * turned into
					// the % of LIKE, e.g. "/docs/%%.doc".
					Glb.tableFileInformation.funcReadLikeString(Glb.columnFileInformationFullPath, pathSelected.TrimEnd('/') + "/%" + lstFilterOld[i].Replace("*", "%"));
					int countItem = Glb.tableFileInformation.funcGetDataRows();
					if (countItem > 0)
					{
						message += lstFilterOld[i];
						countRows += countItem;
					}

				}
			}



			// When no dropped entry has matching records, no prompt appears and the filter is
			// saved directly; answering No leaves both tables unchanged.
			if (countRows > 0)
			{
				message += "在内的共" + countRows.ToString() + "个记录将被删除，是否继续?";
				if (MessageBox.Show(message, "提醒", MessageBoxButton.YesNo, MessageBoxImage.Warning)
					== MessageBoxResult.Yes)
				{
					for (int i = 0; i < lstFilterOld.Count; i++)
					{
						if (!lst.Contains(lstFilterOld[i]))
						{
							Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, pathSelected.TrimEnd('/') + "/%" + lstFilterOld[i].Replace("*", "%"));
						}

					}

				}
				else
				{
					return;
				}

			}


			// The row is found by its stored path value, and only the filter column is rewritten.
			Glb.tableRootFolder.funcUpdateString(Glb.columnRootFolderRootFolder, pathSelected,
				Glb.columnRootFolderFilter, filter);

			//确定后再执行刷新
			refreshRootFolder();
			TransfEvent();

		}

		/// <summary>
		/// Update and Delete are enabled only while a folder is selected; refreshRootFolder clears
		/// the selection, which turns them off again.
		/// </summary>
		private void ListboxRootFolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (listboxRootFolder.SelectedIndex >=0)
			{
				ButtonUpdate.IsEnabled = true;
				ButtonDelete.IsEnabled = true;
			}
			else
			{
				ButtonUpdate.IsEnabled = false;
				ButtonDelete.IsEnabled = false;
			}
		}
	}
}
