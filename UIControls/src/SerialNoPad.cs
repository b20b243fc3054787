/*
 * A read-only information pad. AddRow stacks pairs of name and value labels down the pad in call
 * order. The ten value labels are public so the caller can fill them, and ClearAll empties them
 * while leaving the names.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// The Information pad: one labelled value per software part and instrument module, with a
    /// Close button.
    /// </summary>
    public class SerialNoPad : EditPad
    {
        private const int rowHeight = 24;
        private const int nameWidth = 120;

        public Label UIValue;
        public Label ModulusValue;
        public Label LLCValue;
        public Label FWValue;
        public Label FPGAValue;
        public Label NVRAMValue;
        public Label FluoValue;
        public Label FilterValue;
        public Label LumValue;
        public Label AbsValue;

        private int nextRow = 0;

        public SerialNoPad()
        {
            Font = new Font("Tahoma", 11, FontStyle.Regular);
            // Ten rows plus room below for the Close button. The size is set before AddRow runs
            // because AddRow sizes each value label from Width.
            Size = new Size(420, 10 * rowHeight + 80);

            UIValue = AddRow("Software");
            ModulusValue = AddRow("Instrument");
            LLCValue = AddRow("Controller");
            FWValue = AddRow("Firmware");
            FPGAValue = AddRow("FPGA");
            NVRAMValue = AddRow("NVRAM");
            FluoValue = AddRow("Fluorescence");
            FilterValue = AddRow("Filters");
            LumValue = AddRow("Luminescence");
            AbsValue = AddRow("Absorbance");

            // Placed bottom-right with a 10-pixel margin. With Height 320 the button spans 260 to
            // 310, just under the last row, which ends at 250.
            AddKey("Close", new Rectangle(Width - 110 - 10, Height - 50 - 10, 110, 50), new EventHandler(close_Action));
        }

        public void ClearAll()
        {
            foreach (Label value in new Label[] { UIValue, ModulusValue, LLCValue, FWValue, FPGAValue, NVRAMValue, FluoValue, FilterValue, LumValue, AbsValue })
                value.Text = "";
        }

        private Label AddRow(string name)
        {
            // The post-increment puts the first row at 10 and the second at 34.
            int top = 10 + nextRow++ * rowHeight;
            Label nameLabel = new Label();
            nameLabel.Bounds = new Rectangle(10, top, nameWidth, rowHeight);
            nameLabel.Text = name;
            Controls.Add(nameLabel);

            Label value = new Label();
            // The value fills the rest of the row up to 10 pixels from the right edge. With Width
            // 420 it is 280 wide, running from 130 to 410.
            value.Bounds = new Rectangle(10 + nameWidth, top, Width - nameWidth - 20, rowHeight);
            Controls.Add(value);
            return value;
        }

        private void close_Action(object sender, EventArgs e)
        {
            Close();
        }
    }
}
