/*
 * Edits four user settings: the recent-library count, the maximum number of open files and two
 * label view switches. The constructor copies the saved values into the controls. OK checks both
 * numbers first, then writes all four settings and saves them in one step. Cancel closes without
 * writing anything.
 */
using System.Windows;

namespace PersonalDocumentManage
{
	/// <summary>
	/// UserConfig.xaml 的交互逻辑
	/// </summary>
	public partial class UserConfig : Window
	{
		/// <summary>
		/// Raised on OK with "RecentLibraryNum" when that number changed.
		/// </summary>
		public delegate void TransfDelegate(string setItem);
		public event TransfDelegate TransfEvent;

		public UserConfig()
		{
			this.InitializeComponent();

			TextBoxRecentLibraryNum.Text = Properties.Settings.Default.recentLibraryNum.ToString();
			TextBoxMaxOpenFile.Text = Properties.Settings.Default.maxOpenFile.ToString();
			CheckBoxUnFoldLabels.IsChecked = Properties.Settings.Default.unFoldLabels;
			CheckBoxShowRecentLabel.IsChecked = Properties.Settings.Default.showRecentLabel;
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			int recentLibraryNum;
			int maxOpenFile;
			// Both numbers must be whole numbers above 0; otherwise nothing is saved.
			if (!int.TryParse(TextBoxRecentLibraryNum.Text.Trim(), out recentLibraryNum) || recentLibraryNum <= 0
				|| !int.TryParse(TextBoxMaxOpenFile.Text.Trim(), out maxOpenFile) || maxOpenFile <= 0)
			{
				MessageBox.Show(TryFindResource("numberError") as string);
				return;
			}

			// Compared before the assignment below, since afterwards the setting always equals the
			// new value and the change would never be seen.
			bool recentLibraryNumChanged = recentLibraryNum != Properties.Settings.Default.recentLibraryNum;
			Properties.Settings.Default.recentLibraryNum = recentLibraryNum;
			Properties.Settings.Default.maxOpenFile = maxOpenFile;
			Properties.Settings.Default.unFoldLabels = CheckBoxUnFoldLabels.IsChecked == true;
			Properties.Settings.Default.showRecentLabel = CheckBoxShowRecentLabel.IsChecked == true;
			Properties.Settings.Default.Save();

			if (recentLibraryNumChanged)
			{
				// The event is raised without a null check, so the owner must subscribe before OK
				// can be clicked.
				TransfEvent("RecentLibraryNum");
			}
			// The window closes only after a valid save; a number error leaves it open for
			// correction.
			this.Close();
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
