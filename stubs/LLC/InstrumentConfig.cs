// Stand-in for the instrument's low-level controller (LLC) client library, which is outside code for
// a device these machines lack. These are the device-identity records the client hands back after
// it connects; the simulated instrument (Controller.cs) fills them from its own settings file.
namespace Modulus96.LLC.Client
{
   /// <summary>
   /// What the connected instrument reports about itself.
   /// </summary>
   public class InstrumentConfig
   {
      public InstrumentInfo Instrument = new InstrumentInfo();
      public ControllerInfo Controller = new ControllerInfo();
      public string LoaderVersion = "";
   }

   /// <summary>
   /// The instrument's serial number.
   /// </summary>
   public class InstrumentInfo
   {
      public string sn = "";
   }

   /// <summary>
   /// The controller board: firmware id and revision, FPGA and NVRAM revisions.
   /// </summary>
   public class ControllerInfo
   {
      public string fw_id = "";
      public string fw_rev = "";
      public string fp_rev = "";
      public string nv_rev = "";
   }
}
