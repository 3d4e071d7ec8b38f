/*
 * Edits one line of text. The box shows inputString once loaded; OK passes the box's text to
 * TransfEvent subscribers and closes, while Cancel closes without raising the event.
 */
namespace PersonalDocumentManage
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    public partial class DialogInput : Window
    {
        /// <summary>
        /// Set by the caller before the window loads; read only in Window_Loaded.
        /// </summary>
        public string inputString;
        public delegate void TransfDelegate(string txt);
        public event TransfDelegate TransfEvent;

        public DialogInput()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxInput.Text = inputString;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            TransfEvent(TextBoxInput.Text);
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
