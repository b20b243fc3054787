/*
 * Hosts a Dialog control inside a borderless black form that takes the control's size and closes
 * when the control reports an action. Show or ShowOnTop store the caller's callback and pass
 * Close_Handler to the control. Close_Handler closes the form and then invokes that callback.
 * OnDoorClosed raises doorClosed, and the handler wired in the parameterless constructor relabels
 * the yes button on the form's thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UIControls {
	public class DialogFrm : Form {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private Container components = null;
      /// <summary>
      /// Every constructor sets this before Initialize runs, because Initialize dereferences it.
      /// </summary>
      protected Dialog dialogControl;

      /// <summary>
      /// Each Show or ShowOnTop call overwrites this callback, so only the latest one runs.
      /// </summary>
      event EventHandler dialogAction;
      public event System.EventHandler doorClosed;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing ) {
         if( disposing ) {
            if(components != null) 
               components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
          this.SuspendLayout();
          // 
          // DialogFrm
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
          this.ClientSize = new System.Drawing.Size(420, 172);
          this.ControlBox = false;
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "DialogFrm";
          this.Text = "DialogFrm";
          this.ResumeLayout(false);

      }
      #endregion
        public DialogFrm() {
            InitializeComponent();
            dialogControl = new Dialog("DialogLarge.png");

            // Only the parameterless constructor wires this, so OnDoorClosed relabels the button
            // only on forms built that way.
            doorClosed += new EventHandler(DialogFrm_doorClosed);

            Initialize();
        }

        public void OnDoorClosed() {
            if(doorClosed != null)
                doorClosed(new object(),null);
        }

        void DialogFrm_doorClosed(object sender, EventArgs e) {
            // When doorClosed is raised off the UI thread, BeginInvoke posts the update to the
            // form's thread instead of touching the control from the caller's thread.
            if(InvokeRequired) 
                BeginInvoke(new EventHandler(UpdateYesButton));
            else
                UpdateYesButton(sender, e);
        }

        void UpdateYesButton(object sender, EventArgs e) {

            if(dialogControl != null) {
                dialogControl.YesLabel = "Open Door";
                dialogControl.Refresh();
            }


        }

        public Dialog DialogControl {
            get { return dialogControl; }
        }

        public DialogFrm(Dialog dialogControl) {

            InitializeComponent();
            this.dialogControl = dialogControl;

            Initialize();
        }

        void Initialize() {
            BackColor = Color.Black;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            // Centers within 640 pixels using the width before Size is copied from the control;
            // for example, width 420 gives x = 110.
            Location = new Point((640 - Width) / 2, 94);
            Visible = false;
            Size = dialogControl.Size;
            dialogControl.SetParent(this);
            dialogControl.Location = new Point(0, 0);
            dialogControl.Modal = true;
            // The control's DialogAction also leads to Close_Handler, alongside the handler passed
            // in Show.
            dialogControl.DialogAction += new EventHandler(Close_Handler);
            dialogControl.Resize += new EventHandler(dialogControl_Resize);
        }

        protected virtual void dialogControl_Resize(object sender, EventArgs e)
        {
            this.Size = dialogControl.Size;
        }

        public void Show(string title, string message, int helpKey, DialogButtons dialogButtons, EventHandler dialogAction) {
            this.dialogAction = dialogAction;
            dialogControl.Show(title, message, helpKey, dialogButtons, Close_Handler);
            TopMost = true;
            // Blocks until the form closes, whereas ShowOnTop's base.Show returns at once.
            ShowDialog();
        }
        public void ShowOnTop(string title, string message, int helpKey, DialogButtons dialogButtons, EventHandler dialogAction) {
            this.dialogAction = dialogAction;
            dialogControl.Show(title, message, helpKey, dialogButtons, Close_Handler);
            TopMost = true;
            base.Show();
        }

        public void Show(string title, string message, Exception exception) {
            ((ErrorDialog)dialogControl).BuildDetailsText(exception);
            Show(title, message, -1, DialogButtons.OK, null);
        }

        public MessageBoxIcon MessageIcon {
            set { dialogControl.MessageIcon = value; }
        }

        void Close_Handler(object sender, EventArgs args) {
            // Close runs first, so the callback runs after the form has closed.
            Close();
            if(dialogAction != null)
                dialogAction(this, null);
        }

        public DialogResult DialogResult {
           // Reports the hosted control's result in place of Form.DialogResult, and has no setter.
           get { return dialogControl.DialogResult; }
        }
    }
}
