using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Modulus96.Instrument
{
   /// <summary>
   /// Writes and reads protocol and result files: a list of protocol steps as XML.
   /// </summary>
   public class XMLUtility
   {
      private static XmlSerializer serializer = new XmlSerializer(typeof(List<ProtocolSerializable>));

      public static void SerializeData(string filename, List<ProtocolSerializable> list)
      {
         using (FileStream stream = new FileStream(filename, FileMode.Create))
         {
            serializer.Serialize(stream, list);
         }
      }

      /// <summary>
      /// Replaces list with the file's steps. A missing or unreadable file throws and leaves list
      /// as it was.
      /// </summary>
      public static void DeserializeData(string filename, ref List<ProtocolSerializable> list)
      {
         using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
         {
            list = (List<ProtocolSerializable>)serializer.Deserialize(stream);
         }
      }
   }
}
