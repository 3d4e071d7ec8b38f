using System;
using System.Windows;
using System.Collections.Generic;

namespace PersonalDocumentManage
{
	/// <summary>
	/// FixedLabesSettings.xaml 的交互逻辑
	/// </summary>
	public partial class FixedLabesSettings : Window
	{
		/// <summary>
		/// Raised after each add or delete, so the owner rebuilds its label tree and lists.
		/// </summary>
		public delegate void TransfDelegate();
		public event TransfDelegate TransfEvent;
		/// <summary>
		/// Parallel to ListBoxFixedLabel.Items: the ID at index i belongs to the item at index i.
		/// </summary>
		List<string> lstID = new List<string>();
		/// <summary>
		/// Column type of "L"+ID in the file information table, in the order of Glb.fixedLabelType,
		/// so integer and float values compare as numbers.
		/// </summary>
		string[] columnType = { "text(255)", "int", "double", "text(255)" };

		public FixedLabesSettings()
		{
			this.InitializeComponent();

			foreach (string typeName in Glb.fixedLabelTypeName)
			{
				ComboBoxLabelType.Items.Add(typeName);
			}
			ComboBoxLabelType.SelectedIndex = 0;

			refreshFixedLabel();
		}

		private void refreshFixedLabel()
		{
			// With no library open there is nothing to list or change.
			if (Glb.tableFixedLabel == null) { return; }

			ListBoxFixedLabel.Items.Clear();
			lstID.Clear();
			Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
			for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
			{
				string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
				string type = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelType);
				int typeIndex = Array.IndexOf(Glb.fixedLabelType, type);
				if (typeIndex >= 0)
				{
					type = Glb.fixedLabelTypeName[typeIndex];
				}
				ListBoxFixedLabel.Items.Add(label + " (" + type + ")");
				lstID.Add(Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID));
			}
		}

		private void ButtonAdd_Click(object sender, RoutedEventArgs e)
		{
			string label = TextBoxLabel.Text.Trim();
			if (Glb.tableFixedLabel == null || label.Length == 0)
			{
				return;
			}

			// The new label's ID and index are one above the largest present.
			int ID = 0;
			int index = 0;
			Glb.tableFixedLabel.funcReadAll();
			for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
			{
				ID = Math.Max(ID, Glb.tableFixedLabel.funcGetIntValue(i, Glb.columnFixedLabelLabelID));
				index = Math.Max(index, Glb.tableFixedLabel.funcGetIntValue(i, Glb.columnFixedLabelIndex));
			}
			ID += 1;
			index += 1;

			int typeIndex = ComboBoxLabelType.SelectedIndex;
			List<string> lstColumn = new List<string> { Glb.columnFixedLabelLabelID, Glb.columnFixedLabelIndex,
				Glb.columnFixedLabelLabel, Glb.columnFixedLabelLabelType, Glb.columnFixedLabelUsedForRelativeFile };
			List<string> lstValue = new List<string> { ID.ToString(), index.ToString(),
				label, Glb.fixedLabelType[typeIndex], (CheckBoxUsedForRelativeFile.IsChecked == true).ToString().ToLower() };
			Glb.tableFixedLabel.funcWriteValue(lstColumn, lstValue);
			Glb.tableFileInformation.funcAddColumn("L" + ID.ToString(), columnType[typeIndex]);

			TextBoxLabel.Text = "";
			refreshFixedLabel();
			TransfEvent();
		}

		private void ButtonDelete_Click(object sender, RoutedEventArgs e)
		{
			int index = ListBoxFixedLabel.SelectedIndex;
			if (index < 0)
			{
				return;
			}
			if (MessageBox.Show(TryFindResource("fixedLabelDeleteMsg") as string + "\r\n" + ListBoxFixedLabel.Items[index].ToString(), "",
				MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				return;
			}

			// The label's values go with its column.
			Glb.tableFixedLabel.funcDelete(Glb.columnFixedLabelLabelID, lstID[index]);
			Glb.tableFileInformation.funcDropColumn("L" + lstID[index]);

			refreshFixedLabel();
			TransfEvent();
		}
	}
}
