/*
 * Builds a borderless help window in code and, at construction, hands its topic list and the help
 * file name to HelpReader.ReadFile. ShowTopic picks a topic by key, fills the header and body,
 * then shows the window and brings it to the front. Close only hides the window, so the same
 * instance and its topics can be shown again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using UIControls;

namespace Modulus96.Instrument
{
   /// <summary>
   /// The help screen: one topic of the help file at a time, chosen by its key.
   /// </summary>
   public partial class Help : Form
   {
      /// <summary>
      /// The plain-text help file next to the program.
      /// </summary>
      private const string HelpFileName = "Help.txt";

      /// <summary>
      /// Holds HelpTopic objects; ShowTopic casts every entry, so any other type would throw there.
      /// </summary>
      private ArrayList topics = new ArrayList();
      private Label headerLabel;
      private TextBox bodyText;
      private PlainButton cmdClose;

      public Help()
      {
         FormBorderStyle = FormBorderStyle.None;
         ShowInTaskbar = false;
         ClientSize = new Size(640, 480);
         BackColor = Color.Silver;

         headerLabel = new Label();
         headerLabel.Font = new Font("Tahoma", 18, FontStyle.Bold);
         headerLabel.BackColor = Color.Transparent;
         headerLabel.Bounds = new Rectangle(20, 10, 600, 40);
         Controls.Add(headerLabel);

         bodyText = new TextBox();
         bodyText.Multiline = true;
         bodyText.ReadOnly = true;
         bodyText.ScrollBars = ScrollBars.Vertical;
         bodyText.Font = new Font("Tahoma", 14, FontStyle.Regular);
         bodyText.BackColor = Color.White;
         bodyText.Bounds = new Rectangle(20, 56, 600, 350);
         Controls.Add(bodyText);

         cmdClose = new PlainButton(new Point(460, 420), "BodyBtnNormal.png", "BodyBtnDown.png", "Close", new EventHandler(cmdClose_Action));
         Controls.Add(cmdClose);

         HelpReader reader = new HelpReader();
         reader.ReadFile(topics, HelpFileName);
      }

      /// <summary>
      /// Shows the topic with the key; the first topic when no topic has it.
      /// </summary>
      public void ShowTopic(Keys key)
      {
         HelpTopic shown = null;
         foreach (HelpTopic topic in topics)
         {
            // Topics without a key are skipped; the trimmed key must equal the enum member's name,
            // e.g. "HELP_READ" for Keys.HELP_READ.
            if (topic.Key != null && topic.Key.Trim() == key.ToString())
            {
               shown = topic;
               break;
            }
         }
         // With no topics at all, shown stays null and the header and body are emptied.
         if (shown == null && topics.Count > 0)
            shown = (HelpTopic)topics[0];

         headerLabel.Text = shown == null ? "" : shown.Header;
         bodyText.Text = shown == null ? "" : shown.Body;
         // Puts the caret at the start of the text with nothing selected.
         bodyText.Select(0, 0);
         Show();
         BringToFront();
      }

      private void cmdClose_Action(object sender, EventArgs e)
      {
         Hide();
      }
   }
}
