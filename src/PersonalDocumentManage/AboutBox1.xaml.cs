/*
 * Shows this program's assembly name and version in a small window that its OK button closes.
 */
using System.Reflection;
using System.Windows;

namespace PersonalDocumentManage
{
	/// <summary>
	/// AboutBox1.xaml 的交互逻辑
	/// </summary>
	public partial class AboutBox1 : Window
	{
		public AboutBox1()
		{
			this.InitializeComponent();

			// GetExecutingAssembly is the assembly holding this window, so these are the program's
			// own name and version.
			AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
			TextBlockProductName.Text = assemblyName.Name;
			TextBlockVersion.Text = "Version " + assemblyName.Version.ToString();
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
