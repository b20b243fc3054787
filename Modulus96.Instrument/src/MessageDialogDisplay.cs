using System;
using System.Windows.Forms;

using log4net;
using UIControls;
using Modulus96.Instrument;

namespace Modulus96.Instrument
{
   /// <summary>
   /// Displays a message dialog form
   /// </summary>
   public class MessageDialogDisplay
   {
      /// <summary>
      /// Displays a message dialog form. Provided since delegates can only take one parameter.
      /// </summary>
      public void MessageDialog(string title, string message, MessageBoxIcon messageIcon)
      {
         // A help key of -1 means the dialog has no help topic.
         MessageDialog(title, message, messageIcon, -1);
      }

      /// <summary>
      /// Displays a message dialog form. Provided since delegates can only take one parameter.
      /// </summary>
      public void MessageDialog(string title, string message, MessageBoxIcon messageIcon, int helpKey)
      {
         // The form is created on the calling thread, so InvokeRequired is expected to be false
         // here. The BeginInvoke branch drops the help key.
         DialogFrm messageDialog = new DialogFrm();
         if (messageDialog.InvokeRequired) 
         {
            messageDialog.BeginInvoke(new MessageDialogHandler(MessageDialog), new object[] {title, message, messageIcon});
         }
         else 
         {
            messageDialog.MessageIcon = messageIcon;
		      messageDialog.Show(title, message, helpKey, DialogButtons.OK, null);
         }
      }

      /// <summary>
      /// take the string and place in a Dialog such that the user can copy it
      /// </summary>
      /// <param name="message">message to display</param>
      public void ErrorDialog(string title, string message, Exception exception)
      {
         ILog log = LogManager.GetLogger(typeof(Instrument));
         if (log.IsErrorEnabled)
         {
            log.Error("Error Dialog", exception);
         }
         ErrorDialog errorDialog = new ErrorDialog();
         DialogFrm messageForm = new DialogFrm(errorDialog);
         messageForm.Show(title, message, exception);
      }

      /// <summary>
      /// Execute this method if the MessageBoxIcon was passed to the MessageDialog function.
      /// </summary>
      private delegate void MessageDialogHandler(string title, string message, MessageBoxIcon messageIcon);
   }
}
