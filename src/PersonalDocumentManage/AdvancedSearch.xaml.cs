/*
 * Runs a multi-criteria search over file records and reports the matching full paths. Five rows
 * each pair a fixed label, an operator and a value. The label boxes are filled from the
 * fixed-label table, and lstFixedLabel holds the same rows in the same order, so a box index picks
 * a label's ID and type. On Search each filled row becomes one query on the file-information
 * column "L" plus that ID. The per-row path lists are folded left to right with each row's
 * intersect, union or except option, and the result goes to TransfEvent subscribers.
 */
namespace PersonalDocumentManage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class AdvancedSearch : Window
    {

        /// <summary>
        /// Raised once per Search click with the combined list of full paths.
        /// </summary>
        public delegate void TransfDelegate(List<string> lstFilePath);
        public event TransfDelegate TransfEvent;
        /// <summary>
        /// One row of the fixed-label table. ID names the file-information column ("L" + ID) that
        /// holds the label's values, and type decides whether the label is handled as boolean
        /// (equal to Glb.boolInDB) or as text.
        /// </summary>
        public class clsFixedLabel
        {
            public string ID { get; set; }
            public string label { get; set; }
            public string type { get; set; }
            public string usedForRelative { get; set; }

            public clsFixedLabel(string ID, string label, string type)
            {
                this.ID = ID;
                this.label = label;
                this.type = type;
            }
        }

        /// <summary>
        /// Parallel to the items of every ComboBoxFixedLabel_n: index i in any of those boxes
        /// refers to lstFixedLabel[i].
        /// </summary>
        List<clsFixedLabel> lstFixedLabel = new List<clsFixedLabel>();

        public AdvancedSearch()
        {
            InitializeComponent();
            funcIni();
        }

        /// <summary>
        /// Resets the form. It reloads all five label lists, selects the first label in row 0 and
        /// the first operator in every row, and empties every value box; the Clear button reuses
        /// it.
        /// </summary>
        private void funcIni()
        {
            ComboBoxOption_0.SelectedIndex = 0;
            // Each call clears and refills lstFixedLabel from the same table read, so after the
            // five calls the list matches the items of every box.
            funcRefreshFixedLabel(ComboBoxFixedLabel_0);
            funcRefreshFixedLabel(ComboBoxFixedLabel_1);
            funcRefreshFixedLabel(ComboBoxFixedLabel_2);
            funcRefreshFixedLabel(ComboBoxFixedLabel_3);
            funcRefreshFixedLabel(ComboBoxFixedLabel_4);
            ComboBoxFixedLabel_0.SelectedIndex = 0;
            ComboBoxSymbol_0.SelectedIndex = 0;
            ComboBoxSymbol_1.SelectedIndex = 0;
            ComboBoxSymbol_2.SelectedIndex = 0;
            ComboBoxSymbol_3.SelectedIndex = 0;
            ComboBoxSymbol_4.SelectedIndex = 0;

            ComboBoxContent_0.Text = "";
            ComboBoxContent_1.Text = "";
            ComboBoxContent_2.Text = "";
            ComboBoxContent_3.Text = "";
            ComboBoxContent_4.Text = "";
        }

        /// <summary>
        /// Rebuilds one label box and lstFixedLabel from the fixed-label table, ordered by its
        /// index column. When the table is not set it returns at once and leaves the box as it was.
        /// </summary>
        private void funcRefreshFixedLabel(ComboBox cb)
        {
            if (Glb.tableFixedLabel == null) { return; }

            cb.Items.Clear();
            lstFixedLabel.Clear();

            Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex, false);
            for (int i = 0; i < Glb.tableFixedLabel.funcGetDataRows(); i++)
            {
                string label = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabel);
                string ID = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelID);
                string type = Glb.tableFixedLabel.funcGetStringValue(i, Glb.columnFixedLabelLabelType);

                cb.Items.Add(label);
                lstFixedLabel.Add(new clsFixedLabel(ID, label, type));
            }
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            funcIni();
        }

        private void ComboBoxFixedLabel_0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setSymbolContent(ComboBoxFixedLabel_0, ComboBoxSymbol_0, ComboBoxContent_0 );
        }

        private void ComboBoxFixedLabel_1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setSymbolContent(ComboBoxFixedLabel_1, ComboBoxSymbol_1, ComboBoxContent_1);
        }

        private void ComboBoxFixedLabel_2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setSymbolContent(ComboBoxFixedLabel_2, ComboBoxSymbol_2, ComboBoxContent_2);
        }

        private void ComboBoxFixedLabel_3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setSymbolContent(ComboBoxFixedLabel_3, ComboBoxSymbol_3, ComboBoxContent_3);
        }

        private void ComboBoxFixedLabel_4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setSymbolContent(ComboBoxFixedLabel_4, ComboBoxSymbol_4, ComboBoxContent_4);
        }

        /// <summary>
        /// Adapts a row's operator and value boxes to the chosen label. A boolean label fixes the
        /// operator at index 1 and disables it, and offers only Yes (index 0) and No (index 1) as
        /// non-editable values, which funcSearch turns into "true" and "false". Other labels reset
        /// the operator to index 0 and make the value box editable; when the showRecentLabel
        /// setting is on, the box is also filled with values already stored for that label.
        /// </summary>
        private void setSymbolContent(ComboBox cbFixed, ComboBox cbSymbol, ComboBox cbContent)
        {
            int idx = cbFixed.SelectedIndex;
            // Rejects index -1 (nothing selected) and any index past the end of lstFixedLabel.
            if (idx < 0 || idx >= lstFixedLabel.Count) { return; }
            cbContent.Items.Clear();
            if (lstFixedLabel[idx].type.Equals(Glb.boolInDB))
            {
                cbSymbol.SelectedIndex = 1;
                cbSymbol.IsEnabled = false;

                cbContent.Items.Add(Glb.boolTextYes);
                cbContent.Items.Add(Glb.boolTextNo);
                cbContent.IsEditable = false;
                cbContent.SelectedIndex = 0;
            }
            else
            {
                cbSymbol.SelectedIndex = 0;
                cbSymbol.IsEnabled = true;

                if(Properties.Settings.Default.showRecentLabel)
                    SetContentList(cbFixed,cbContent);

                cbContent.IsEditable = true;
            }
        }


        /// <summary>
        /// Fills the value box with the distinct non-empty values stored under the chosen label. It
        /// rereads the fixed-label table, finds the first row whose text equals the selected item,
        /// and reads that label's "L" + ID column from the file-information table. Example: stored
        /// values "A", "", "B", "A" give the items A and B.
        /// </summary>
        private void SetContentList(ComboBox cbFixed, ComboBox cbContent)
        {
            int iFixedLabelIndex = cbFixed.SelectedIndex;
            if (iFixedLabelIndex < 0) { return; }


            cbContent.Text = "";
            cbContent.Items.Clear();

            Glb.tableFixedLabel.funcReadAll(Glb.columnFixedLabelIndex,false);
            for (int i = Glb.tableFixedLabel.funcGetDataRows(), j = 0; j < i; j++)
            {
                string sLabel = Glb.tableFixedLabel.funcGetStringValue(j, Glb.columnFixedLabelLabel);
                if (sLabel.Equals(cbFixed.Items[iFixedLabelIndex].ToString()))
                {
                    string ID = Glb.tableFixedLabel.funcGetStringValue(j, Glb.columnFixedLabelLabelID);
                    // Called with an empty pattern; the loop below walks whatever rows this leaves
                    // loaded.
                    Glb.tableFileInformation.funcReadLikeString("L"+ ID,"");
                    for (int l = 0; l < Glb.tableFileInformation.funcGetDataRows(); l++)
                    {
                        sLabel = Glb.tableFileInformation.funcGetStringValue(l, "L" + ID);
                        if (sLabel.Length > 0)
                        {
                            bool bDuplicated = false;
                            // Linear check against the items added so far, so the cost grows with
                            // the square of the number of values.
                            for (int k = 0; k < cbContent.Items.Count; k++)
                            {
                                if (cbContent.Items[k].ToString().Equals(sLabel))
                                {
                                    bDuplicated = true;
                                    break;
                                }
                            }
                            if (!bDuplicated)
                            {
                                cbContent.Items.Add(sLabel);
                            }
                        }
                    }
                    // Only the first fixed-label row with this text is used.
                    break;
                }
            
            }

            // The clear above leaves nothing selected, so the first value found is shown.
            if(cbContent.Items.Count > 0 && cbContent.SelectedIndex < 0)
            {
                cbContent.SelectedIndex = 0;
            }
        }


    /// <summary>
    /// Row 0 always runs; rows 1 to 4 join only when an option is chosen and the value text is not
    /// empty. Example: row 0 gives {a, b}, row 1 with union gives {c}, row 2 with except gives {b};
    /// the result is {a, b, c} and then {a, c}. A blank row 0 gives an empty list, so an intersect
    /// row then yields nothing and a union row yields its own paths.
    /// </summary>
    private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            List<string> lst1 = funcSearch(ComboBoxFixedLabel_0, ComboBoxSymbol_0, ComboBoxContent_0);

            if (ComboBoxOption_1.SelectedIndex >= 0 && ComboBoxContent_1.Text.Length > 0)
            {
                List<string> lst2 = funcSearch(ComboBoxFixedLabel_1, ComboBoxSymbol_1, ComboBoxContent_1);
    
                lst1 = funcUnionSearchResult(lst1, lst2, ComboBoxOption_1);
            }

            if(ComboBoxOption_2.SelectedIndex >= 0 && ComboBoxContent_2.Text.Length > 0)
            {
                List<string> lst2 = funcSearch(ComboBoxFixedLabel_2, ComboBoxSymbol_2, ComboBoxContent_2);
                lst1 = funcUnionSearchResult(lst1, lst2, ComboBoxOption_2);
            }

            if (ComboBoxOption_3.SelectedIndex >= 0 && ComboBoxContent_3.Text.Length > 0)
            {
                List<string> lst2 = funcSearch(ComboBoxFixedLabel_3, ComboBoxSymbol_3, ComboBoxContent_3);
                lst1 = funcUnionSearchResult(lst1, lst2, ComboBoxOption_3);
            }

            if (ComboBoxOption_4.SelectedIndex >= 0 && ComboBoxContent_4.Text.Length > 0)
            {
                List<string> lst2 = funcSearch(ComboBoxFixedLabel_4, ComboBoxSymbol_4, ComboBoxContent_4);

                lst1 = funcUnionSearchResult(lst1, lst2, ComboBoxOption_4);
            }
            TransfEvent(lst1);
        }
        
        
        /// <summary>
        /// Returns the full paths of records matching one row, or an empty list when no label is
        /// chosen or the value text is empty. A boolean label compares its column with "=" to
        /// "true" for value index 0 (Yes) and to "false" otherwise. Other labels use operator index
        /// 0 like, 1 equal, 2 greater-than and 3 less-than, with the typed text as the operand; any
        /// other index leaves the list empty.
        /// </summary>
        private List<string> funcSearch(ComboBox cbFixed, ComboBox cbSymbol, ComboBox cbLabel)
        {
            List<string> lst1 = new List<string>();

            if (cbFixed.SelectedIndex >= 0 && cbLabel.Text.Length > 0)
            {
                if (lstFixedLabel[cbFixed.SelectedIndex].type.Equals(Glb.boolInDB))
                {
                    if (cbLabel.SelectedIndex == 0)
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L"+lstFixedLabel[cbFixed.SelectedIndex].ID, "=","true", Glb.columnFileInformationFullPath);
                    }
                    else
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L" + lstFixedLabel[cbFixed.SelectedIndex].ID, "=", "false", Glb.columnFileInformationFullPath);
                    }
                }
                else
                {
                    if (cbSymbol.SelectedIndex == 0)
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L"+lstFixedLabel[cbFixed.SelectedIndex].ID, "like", cbLabel.Text, Glb.columnFileInformationFullPath);
                    }
                    else if (cbSymbol.SelectedIndex == 1)
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L"+lstFixedLabel[cbFixed.SelectedIndex].ID, "equal", cbLabel.Text, Glb.columnFileInformationFullPath);
                    }
                    else if (cbSymbol.SelectedIndex == 2)
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L"+lstFixedLabel[cbFixed.SelectedIndex].ID, ">", cbLabel.Text, Glb.columnFileInformationFullPath);
                    }
                    else if (cbSymbol.SelectedIndex == 3)
                    {
                        lst1 = Glb.tableFileInformation.funcGetStringList("L"+lstFixedLabel[cbFixed.SelectedIndex].ID, "<", cbLabel.Text, Glb.columnFileInformationFullPath);
                    }
                }
            }

            return lst1;
        }

        /// <summary>
        /// Combines two path lists by the option index: 0 intersect, 1 union, 2 except (paths of
        /// lst1 not in lst2). Any other index gives an empty list. The LINQ set operations also
        /// drop duplicate paths and keep order of first appearance.
        /// </summary>
        private List<string> funcUnionSearchResult(List<string> lst1, List<string> lst2, ComboBox cbOption)
        {
            List<string> lstResult = new List<string>();
            if (cbOption.SelectedIndex == 0)
            {
                lstResult = lst1.Intersect(lst2).ToList();
            }
            if (cbOption.SelectedIndex == 1)
            {
                lstResult = lst1.Union(lst2).ToList();
            }
            if (cbOption.SelectedIndex == 2)
            {
                lstResult = lst1.Except(lst2).ToList();
            }
            return lstResult;
        }

        /// <summary>
        /// Lets through only digits from the main row or the keypad, Delete, Backspace, Left, Right
        /// and the period key. Every other key is marked handled, so it never reaches the box.
        /// </summary>
        private void funcLimitInput(KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.OemPeriod)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Input is limited to numbers only while the row's operator is index 2 or 3, the
        /// greater-than and less-than comparisons.
        /// </summary>
        private void ComboBoxContent_0_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ComboBoxSymbol_0.SelectedIndex == 2 || ComboBoxSymbol_0.SelectedIndex == 3)
            {
                funcLimitInput(e);
            }
        }

        private void ComboBoxContent_1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ComboBoxSymbol_1.SelectedIndex == 2 || ComboBoxSymbol_1.SelectedIndex == 3)
            {
                funcLimitInput(e);
            }
        }

        private void ComboBoxContent_2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ComboBoxSymbol_2.SelectedIndex == 2 || ComboBoxSymbol_2.SelectedIndex == 3)
            {
                funcLimitInput(e);
            }
        }

        private void ComboBoxContent_3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ComboBoxSymbol_3.SelectedIndex == 2 || ComboBoxSymbol_3.SelectedIndex == 3)
            {
                funcLimitInput(e);
            }
        }

        private void ComboBoxContent_4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ComboBoxSymbol_4.SelectedIndex == 2 || ComboBoxSymbol_4.SelectedIndex == 3)
            {
                funcLimitInput(e);
            }
        }
    }
}
