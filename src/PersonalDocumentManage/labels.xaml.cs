/*
 * A dialog for choosing one fixed label and a value for it. The constructor loads every
 * fixed-label row into the first combo box and keeps the row IDs in lstID at the same indices, so
 * a selected index maps back to an ID. The value box offers two fixed choices when the label's
 * type equals Glb.boolInDB, and otherwise the most recent labels. The opener may set fixedLabelID
 * and label before showing the window to preselect a pair. OK raises TransfEvent with the chosen
 * ID and the value text, then closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace PersonalDocumentManage
{
	/// <summary>
	/// labels.xaml 的交互逻辑
	/// </summary>
	public partial class Labels : Window
	{
		public delegate void TransfDelegate(string fixedLabelID,string label);
		public event TransfDelegate TransfEvent;
		public bool addNewLabel = true;
		public string fileFullPath;
		public string fixedLabelID = "";
		public string label = "";
		/// <summary>
		/// Parallel to ComboBoxFixedLabel.Items: entry i is the ID of the label shown at index i.
		/// </summary>
		public List<string> lstID = new List<string>();
		public Labels()
		{
			this.InitializeComponent();

			funcRefreshFixedLabel();

		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// With no preset ID, the first label is selected and the preset value is not applied;
			// setting SelectedIndex raises the selection handler, which fills the value box.
			if (fixedLabelID.Length==0)
			{
				ComboBoxFixedLabel.SelectedIndex = 0;
				return;
			}

			for (int i = 0; i < lstID.Count; i++)
			{
				if (lstID[i].Equals(fixedLabelID))
				{
					ComboBoxFixedLabel.SelectedIndex = i;
					break;
				}

			}

			// Rebuilds the value choices for the preset label's type, then writes the preset value
			// text last so the rebuild does not replace it.
			if (Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabelID, fixedLabelID, Glb.columnFixedLabelLabelType).Equals(Glb.boolInDB))
			{
				funcSetComboBoxLabelToBool();
			}
			else
			{
				funcSetComboBoxLabelToRecent();
			}

			ComboBoxLabel.Text = label;

		}

		/// <summary>
		/// Clears the combo box and lstID together and refills both from one funcReadAll, which
		/// keeps their indices aligned; it runs again after the fixed-label settings dialog calls
		/// back.
		/// </summary>
		private void funcRefreshFixedLabel()
		{
			ComboBoxFixedLabel.Items.Clear();
			lstID.Clear();
			Glb.tableFixedLabel.funcReadAll();
			for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
			{
				string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
				string labelID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
				ComboBoxFixedLabel.Items.Add(label);
				
				lstID.Add(labelID);

			}

		}
		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			int index = ComboBoxFixedLabel.SelectedIndex;
			// With no label selected nothing is raised and the window stays open.
			if (index < 0)
			{
				return;
			}
			TransfEvent(lstID[index], ComboBoxLabel.Text);
			this.Close();
		}
		private void ButtonSetFixedLabel_Click(object sender, RoutedEventArgs e)
		{
			FixedLabesSettings dlg = new FixedLabesSettings();
			dlg.TransfEvent += new FixedLabesSettings.TransfDelegate(callBackMethodSetFixedLabel);
			dlg.ShowDialog();
		}

		private void callBackMethodSetFixedLabel()
		{
			funcRefreshFixedLabel();
		}

		private void ComboBoxFixedLabel_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int index = ComboBoxFixedLabel.SelectedIndex;
			if (index < 0)
			{
				return;
			}
			if (Glb.tableFixedLabel.funcGetStringValue(Glb.columnFixedLabelLabelID, lstID[index], Glb.columnFixedLabelLabelType).Equals(Glb.boolInDB))
			{
				funcSetComboBoxLabelToBool();
				// For the two-choice type, the first choice becomes the default when nothing is
				// selected.
				if (ComboBoxLabel.SelectedIndex < 0)
				{
					ComboBoxLabel.SelectedIndex = 0;
				}
			}
			else
			{
				funcSetComboBoxLabelToRecent();
			}
		}

		private void funcSetComboBoxLabelToRecent()
		{
			ComboBoxLabel.Items.Clear();
			// Reads recent labels ordered by their last-used time column and adds at most the
			// first ten; for example, with 25 rows only rows 0 to 9 are listed.
			Glb.tableRecentLabel.funcReadAll(Glb.columnRecentLabelLastTime, true);
			for (int i = 0; i < Glb.tableRecentLabel.funcGetDataRows(); i++)
			{
				if (i >=10)
				{
					break;
				}
				ComboBoxLabel.Items.Add(Glb.tableRecentLabel.funcGetStringValue(i, Glb.columnRecentLabelLabel));
			}
		}

		private void funcSetComboBoxLabelToBool()
		{
			ComboBoxLabel.Items.Clear();
			ComboBoxLabel.Items.Add("是");
			ComboBoxLabel.Items.Add("否");
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

	}
}
