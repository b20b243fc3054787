namespace Modulus96.Instrument
{
   /// <summary>
   /// Help topics. The help screen itself is written in another part of this class.
   /// </summary>
   public partial class Help
   {
      /// <summary>
      /// Help topic keys, matching the &lt;KEY&gt; lines of the help file.
      /// </summary>
      public enum Keys
      {
         HELP_MICROPLATE,
         HELP_CONTENTS,
         HELP_READ,
         HELP_RESULTS,
         HELP_TOOLS
      }
   }
}
