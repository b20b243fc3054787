using System.IO;
using Modulus96.LLC.Client;

namespace Modulus96.Instrument
{
   /// <summary>
   /// The USB flash drive. The first ready removable drive is taken, unless the settings name a
   /// folder (UserInterface/FlashDrive) that plays the drive.
   /// </summary>
   public class FlashDrive
   {
      private static string root = "";

      /// <summary>
      /// The drive's root folder; empty when no drive has been found.
      /// </summary>
      public static string Root
      {
         get
         {
            if (string.IsNullOrEmpty(root))
               Find();
            return root;
         }
         set { root = value; }
      }

      /// <summary>
      /// True when a drive is there now.
      /// </summary>
      public static bool Detected
      {
         get { return Find(); }
      }

      private static bool Find()
      {
         string folder = (string)ConfigSettings.Application.GetValue("UserInterface", "FlashDrive", "");
         if (folder.Length > 0)
         {
            root = folder;
            return Directory.Exists(folder);
         }
         // A drive chosen earlier stays while it is there
         if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
            return true;
         foreach (DriveInfo drive in DriveInfo.GetDrives())
         {
            if (drive.DriveType == DriveType.Removable && drive.IsReady)
            {
               root = drive.Name;
               return true;
            }
         }
         return false;
      }
   }
}
