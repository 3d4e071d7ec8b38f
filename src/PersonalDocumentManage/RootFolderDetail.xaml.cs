/*
 * A dialog for entering or reviewing one root folder: its path, a filter string of entries
 * separated by | and whether the path is kept relative. Before showing it, the opener sets
 * addNewFolder, and for an edit also fullPath, strFilter and relativePath. Window_Loaded reads
 * those fields to fill the controls, and locks the path and relative box when editing. Ticking
 * filter check boxes rebuilds the filter text. OK passes the path, the filter and the check box
 * state to TransfEvent subscribers, then closes the window.
 */
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

namespace PersonalDocumentManage
{
	/// <summary>
	/// RootFolderDetail.xaml 的交互逻辑
	/// </summary>
	public partial class RootFolderDetail : Window
	{
		/// <summary>
		/// Signature of the callback raised on OK; the bool is the relative-path check box state at
		/// that moment.
		/// </summary>
		public delegate void TransfDelegate(string fullPath,string filter, bool relativePath);
		public event TransfDelegate TransfEvent;
		public bool addNewFolder = true;
		public string fullPath;
		public string strFilter = "";
		public bool relativePath;

		public RootFolderDetail()
		{
			this.InitializeComponent();

		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (addNewFolder)
			{
				TextBoxPath.Text = "";
				CheckBoxRelativePath.IsChecked = true;
			}
			else
			{
				TextBoxPath.Text = fullPath;
				ButtonSelectPath.IsEnabled = false;

				CheckBoxRelativePath.IsChecked = relativePath;
				CheckBoxRelativePath.IsEnabled = false;

			}


			// This runs in both modes, so any filter the opener passed in is reflected in the
			// check boxes and the text box.
			funcRefreshFilter(strFilter);

		}

		/// <summary>
		/// Ticks each check box in ListBoxFilter whose caption equals an entry of the split filter;
		/// boxes are only set here, and the raw filter text is copied into the text box whether or
		/// not any entry matched.
		/// </summary>
		private void funcRefreshFilter(string filter)
		{
			List<string> lst = Glb.funcSplitFilterString(filter);
			if (lst.Count > 0)
			{

				int count = ListBoxFilter.Items.Count;
				for (int i = 0; i < count; i++)
				{
					CheckBox cb = ListBoxFilter.Items[i] as CheckBox;
					if (lst.Contains(cb.Content.ToString()))
					{
						cb.IsChecked = true;

					}
				}
			}

			TextBoxFilter.Text = filter;

		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			fullPath = TextBoxPath.Text;
			strFilter = TextBoxFilter.Text;

			// Both checks show a resource message and keep the window open, so the event fires
			// only with a non-empty path and a filter that is not blank.
			if (fullPath.Length == 0)
			{
				MessageBox.Show(TryFindResource("folderSelectError") as string);
				return;
			}

			if (strFilter.Trim().Length==0)
			{
				MessageBox.Show(TryFindResource("filterSelectError") as string);
				return;
			}

			TransfEvent(fullPath, strFilter, (bool)CheckBoxRelativePath.IsChecked);
			
			this.Close();
		}

		private void ButtonSelectPath_Click(object sender, RoutedEventArgs e)
		{

			System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(Glb.dbFilePath);
			// The browser starts at the folder that holds the database file.
			dialog.SelectedPath = fileInfo.Directory.ToString();

			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Backslashes become forward slashes, so the stored path uses / as its separator,
				// matching the "/%" patterns that the settings window appends.
				TextBoxPath.Text = dialog.SelectedPath.Trim().Replace("\\","/");
			}


		}

		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			funcUpdateFilterByCheckbox();
		}

		/// <summary>
		/// Rebuilds the filter from the ticked boxes in list order, joined by |; for example,
		/// ticking boxes captioned *.doc and *.pdf gives "*.doc|*.pdf". Any text typed into the
		/// filter box is overwritten.
		/// </summary>
		private void funcUpdateFilterByCheckbox()
		{
			strFilter = "";
			int count = ListBoxFilter.Items.Count;
			for (int i = 0; i < count; i++)
			{
				CheckBox cb=ListBoxFilter.Items[i] as CheckBox;
				if (cb.IsChecked == true)
				{
					if (strFilter.Length>0)
					{
						strFilter += "|";
					}
					strFilter += cb.Content.ToString();
				}
			}

			TextBoxFilter.Text = strFilter;

		}
		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void ButtonHelp_Click(object sender, RoutedEventArgs e)
		{
			string strTitle = TryFindResource("filterString") as string;
			string strMsg = TryFindResource("filterStringHelpMsg") as string;
			MessageBox.Show(strMsg, strTitle);
		}
	}
}
