using System.IO;
using Modulus96.LLC.Client;

namespace Modulus96.Instrument
{
   /// <summary>
   /// Settings carried on the USB flash drive: FlashSettings.xml in the drive's root folder.
   /// </summary>
   public class FlashSettings
   {
      private static SettingsFile advanced = new SettingsFile(delegate { return Path.Combine(FlashDrive.Root, "FlashSettings.xml"); });

      /// <summary>
      /// Service settings (section Advanced: Enabled, Simulator).
      /// </summary>
      public static SettingsFile Advanced
      {
         get { return advanced; }
      }
   }
}
