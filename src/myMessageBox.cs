using System.Drawing;
using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Message boxes of the registry fix. yesnocancel asks about the backup and hands the answer
	/// to UIRegCleaner; okcancelpg is a "Please wait..." box that does not block and is closed by
	/// the next show(); ok is a plain modal message.
	/// </summary>
	class myMessageBox : Form
	{
		public enum MessageBoxButtons
		{
			yesnocancel,
			okcancelpg,
			ok
		}

		private static myMessageBox m_wait = null;
		private Label m_lbl = new Label();
		private int m_btnX = 210;

		private myMessageBox(string text, string caption)
		{
			this.Text = caption;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(300, 110);
			m_lbl.Location = new Point(15, 15);
			m_lbl.Size = new Size(270, 50);
			m_lbl.Text = text;
			this.Controls.Add(m_lbl);
		}

		/// <summary>
		/// Buttons are laid from the right to the left.
		/// </summary>
		private Button AddButton(string text, DialogResult result)
		{
			Button btn = new Button();
			btn.Text = text;
			btn.DialogResult = result;
			btn.Location = new Point(m_btnX, 75);
			btn.Size = new Size(75, 25);
			m_btnX -= 85;
			this.Controls.Add(btn);
			return btn;
		}

		public static void show(FormStartPosition pos, MessageBoxButtons buttons, Form owner, string text, string caption)
		{
			if (m_wait != null)
			{
				m_wait.Close();
				m_wait = null;
			}
			myMessageBox box = new myMessageBox(text, caption);
			box.StartPosition = pos;
			switch (buttons)
			{
				case MessageBoxButtons.yesnocancel:
					box.CancelButton = box.AddButton("Cancel", DialogResult.Cancel);
					box.AddButton("No", DialogResult.No);
					box.AddButton("Yes", DialogResult.Yes);
					DialogResult result = box.ShowDialog(owner);
					if (result == DialogResult.Yes)
						UIRegCleaner.YesBackup();
					else if (result == DialogResult.No)
						UIRegCleaner.NoBackup();
					else
						UIRegCleaner.CancelBackup();
					break;
				case MessageBoxButtons.okcancelpg:
					m_wait = box;
					box.Show(owner);
					break;
				case MessageBoxButtons.ok:
					box.AcceptButton = box.AddButton("OK", DialogResult.OK);
					box.ShowDialog(owner);
					break;
			}
		}
	}
}
