/*
 * A registration window that shows the stored mailbox, registration code and verification code
 * from application settings and lets the user enter a verification code. Glb.checkVerificationCode
 * decides the outcome. When it already passes, the fields are read-only and OK just closes.
 * Otherwise OK saves the mailbox and the code to settings and checks again. On success it raises
 * TransfEvent and closes; on failure it shows an error in the status text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace PersonalDocumentManage
{
	/// <summary>
	/// RegistrationInfo.xaml 的交互逻辑
	/// </summary>
	public partial class RegistrationInfo : Window
	{
		public delegate void TransfDelegate();
		public event TransfDelegate TransfEvent;
		public RegistrationInfo()
		{
			this.InitializeComponent();

			textboxMail.Text = Properties.Settings.Default.userMailbox;
			textboxRegistrationCode.Text = Properties.Settings.Default.registrationCode.ToString();

			textboxVerificationCode.Text = Properties.Settings.Default.verificationCode;

			if (Glb.checkVerificationCode())
			{
				textboxMail.IsReadOnly = true;
				textboxVerificationCode.IsReadOnly = true;
			}

		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			if (Glb.checkVerificationCode())
		{
			this.Close();
			return;
		}

			string strMsg;

			//邮箱
			if (textboxMail.Text.Trim().Length == 0)
			{
				strMsg = TryFindResource("msgNoMail") as string;
				textblockStatus.Text = strMsg;
				return;
			}

			// The mailbox is saved before the code is checked, so it persists even if verification
			// then fails.
			Properties.Settings.Default.userMailbox = textboxMail.Text;
			Properties.Settings.Default.Save();

			if (textboxVerificationCode.Text.Trim().Length == 0)
			{
				strMsg = TryFindResource("msgNoVerification") as string;
				textblockStatus.Text = strMsg;
				return;
			}

			// The entered code is saved whether or not it then passes the check.
			Properties.Settings.Default.verificationCode = textboxVerificationCode.Text;
			Properties.Settings.Default.Save();

			if (Glb.checkVerificationCode())
			{
				MessageBox.Show(TryFindResource("msgVerificationOK") as string);
				TransfEvent();
				this.Close();
			}
			else
			{
				strMsg = TryFindResource("msgVerificationError") as string;
				textblockStatus.Text = strMsg;

			}

		}


		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}


		private void ButtonViewBlog_Click(object sender, RoutedEventArgs e)
		{

			Process.Start(TryFindResource("blogAddress") as string);

		}
	}
}
