/*
 * Loads help topics from a tagged text file next to the calling assembly and appends them to a
 * list the caller supplies. ReadFile opens the file and keeps asking NextHelpTopic for a topic.
 * NextHelpTopic finds a header line with NextHeader, then passes the same reader to ParseTopic,
 * which consumes the key and body lines that follow it. The three methods share only the reader,
 * so each one picks up where the last one stopped. When the file is absent, one placeholder topic
 * holding the full path is added instead.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Modulus96.Instrument
{
   internal class HelpTopic
   {
		public string Key;

		public string Header;

		public string Body;

		/// <summary>
		/// The header is the text a list control shows for the topic.
		/// </summary>
		public override string ToString()
		{
			return Header;
		}
   }

   internal class HelpReader
   {
      private string headerTag = "<HEADER>";

      private string keyTag = "<KEY>";

      private string endTag = "<END>";

      public void ReadFile(ArrayList topics, string filename)
      {
         HelpTopic topic;
         
         // The file is looked up in the directory of the calling assembly's code base, with the
         // URI turned into a local path.
         Uri uri = new Uri(Assembly.GetCallingAssembly().GetName().CodeBase);
         string path = Path.GetDirectoryName(uri.LocalPath);
         string filePath = Path.Combine(path, filename);
         if (File.Exists(filePath))
         {
            using (StreamReader reader = new StreamReader(filePath))
            {
               // NextHelpTopic returns null once NextHeader finds no further header line, and that
               // ends the loop.
               while ((topic = NextHelpTopic(reader)) != null)
               {
                  topics.Add(topic);
               }
            }
         }
         else
         {
            // A placeholder topic is added instead of throwing, so the caller's list always gets
            // at least one entry when the file is missing.
            topic = new HelpTopic();
            topic.Header = "Missing Help File";
            topic.Body = "Could not open help file: " + filePath;
            topics.Add(topic);
         }
      }

      private HelpTopic NextHelpTopic(StreamReader reader)
      {
         HelpTopic topic;
         string header = NextHeader(reader);
         if (header != null)
         {
            topic = new HelpTopic();
            topic.Header = header;
            ParseTopic(reader, topic);
            return topic;
         }
         return null;
      }

      private void ParseTopic(StreamReader reader, HelpTopic topic)
      {
         string line;

         // Reading stops at end of file or at a line that starts with the header or end tag. A key
         // line sets Key, and a later key line overwrites an earlier one. Every other line is body
         // text.
         while ((line = reader.ReadLine()) != null)
         {
            if (line.StartsWith(keyTag))
            {
               topic.Key = line.Remove(0, keyTag.Length);
            }
            else if (line.StartsWith(headerTag))
            {
               break;
            }
            else if (line.StartsWith(endTag))
            {
               break;
            }
            else
            {
               // Body lines are joined with a space unless the body already ends in a space or a
               // newline. The first line gets no space, because Body is still null.
               if (topic.Body != null && !topic.Body.EndsWith(" ") && !topic.Body.EndsWith("\n"))
               {
                  topic.Body += " ";
               }

               topic.Body += line;
               // A line shorter than 40 characters is followed by a line break, so it stays on its
               // own line. Lines of 40 or more characters run on into the next one.
               if (line.Length < 40)
               {
                  topic.Body += "\r\n";
               }
            }
         }
      }

      /// <summary>
      /// Find the next header line and return its text.
      /// </summary>
      private string NextHeader(StreamReader reader)
      {
         string header;
         // Lines before a header are skipped. The result is the header text with the tag removed
         // and trimmed, or null when the reader runs out.
         while ((header = reader.ReadLine()) != null)
         {
            if (header.StartsWith(headerTag))
            {
               header = header.Remove(0, headerTag.Length);
               header = header.Trim();
               break;
            }
         }
         return header;
      }
   }
}
