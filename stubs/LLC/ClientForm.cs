// Stand-in for the instrument's low-level controller (LLC) client library, which is outside code for
// a device these machines lack: the client's monitor window. It lists the client's log (commands,
// readings, state changes) as it grows, and carries the simulated instrument's own button, which
// ends a user prompt.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Modulus96.LLC.Client
{
   public class ClientForm : Form
   {
      private Controller controller;
      private ListBox logList = new ListBox();
      private Button continueButton = new Button();

      public ClientForm(Controller controller)
      {
         this.controller = controller;
         Text = "Instrument Monitor";
         ClientSize = new Size(480, 320);
         StartPosition = FormStartPosition.CenterScreen;
         TopMost = true;

         continueButton.Text = "Instrument button (continue)";
         continueButton.Dock = DockStyle.Bottom;
         continueButton.Height = 32;
         continueButton.Click += delegate { controller.Continue(); };

         logList.Dock = DockStyle.Fill;
         logList.Font = new Font(FontFamily.GenericMonospace, 8);
         logList.HorizontalScrollbar = true;

         Controls.Add(logList);
         Controls.Add(continueButton);

         logList.Items.AddRange(controller.Log);
         ScrollToEnd();
         controller.LogChanged += controller_LogChanged;
         FormClosing += ClientForm_FormClosing;
      }

      private void ClientForm_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Closing only hides the window, so the log keeps growing and shows again in full.
         if (e.CloseReason == CloseReason.UserClosing)
         {
            e.Cancel = true;
            Hide();
         }
         else
         {
            controller.LogChanged -= controller_LogChanged;
         }
      }

      private void controller_LogChanged(object sender, EventArgs e)
      {
         if (!IsHandleCreated || IsDisposed)
            return;
         BeginInvoke(new MethodInvoker(AddNewLines));
      }

      private void AddNewLines()
      {
         string[] lines = controller.Log;
         logList.BeginUpdate();
         for (int i = logList.Items.Count; i < lines.Length; i++)
            logList.Items.Add(lines[i]);
         logList.EndUpdate();
         ScrollToEnd();
      }

      private void ScrollToEnd()
      {
         if (logList.Items.Count > 0)
            logList.TopIndex = logList.Items.Count - 1;
      }
   }
}
