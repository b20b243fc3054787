// Stand-in for the settings part of the instrument's low-level controller client library
// (Modulus96.LLC.Client.ConfigSettings): the client's settings file ConfigSettings.xml, shared
// with the program. Sections and keys are XML elements; values are kept as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Modulus96.LLC.Client
{
   /// <summary>
   /// The client's settings: ConfigSettings.xml in ConfigPath.
   /// </summary>
   public class ConfigSettings
   {
      private static string configPath = "";
      private static SettingsFile application = new SettingsFile(delegate { return Path.Combine(configPath, "ConfigSettings.xml"); });

      public static string ConfigPath
      {
         get { return configPath; }
         set { configPath = value; }
      }

      public static SettingsFile Application
      {
         get { return application; }
      }
   }

   /// <summary>
   /// A settings file of sections holding key/value pairs.
   /// </summary>
   public class SettingsFile
   {
      private Func<string> fileName;
      private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
      private bool changed;

      /// <summary>
      /// fileName gives the file's full name each time it is loaded or saved.
      /// </summary>
      public SettingsFile(Func<string> fileName)
      {
         this.fileName = fileName;
      }

      /// <summary>
      /// Reads the file; a missing file gives no settings.
      /// </summary>
      public void Load()
      {
         lock (sections)
         {
            sections.Clear();
            changed = false;
            string file = fileName();
            if (!File.Exists(file))
               return;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlNode section in doc.DocumentElement.ChildNodes)
            {
               if (section.NodeType != XmlNodeType.Element)
                  continue;
               Dictionary<string, string> keys = Section(section.Name);
               foreach (XmlNode key in section.ChildNodes)
               {
                  if (key.NodeType == XmlNodeType.Element)
                     keys[key.Name] = key.InnerText;
               }
            }
         }
      }

      /// <summary>
      /// Writes the file when a value has changed since it was loaded or saved.
      /// </summary>
      public void Save()
      {
         Save(false);
      }

      /// <summary>
      /// Writes the file; force writes it even when nothing has changed.
      /// </summary>
      public void Save(bool force)
      {
         lock (sections)
         {
            if (!changed && !force)
               return;
            string file = fileName();
            string folder = Path.GetDirectoryName(file);
            if (folder.Length > 0)
               Directory.CreateDirectory(folder);
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("ConfigSettings");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
            {
               XmlElement sectionElement = doc.CreateElement(section.Key);
               root.AppendChild(sectionElement);
               foreach (KeyValuePair<string, string> key in section.Value)
               {
                  XmlElement keyElement = doc.CreateElement(key.Key);
                  keyElement.InnerText = key.Value;
                  sectionElement.AppendChild(keyElement);
               }
            }
            doc.Save(file);
            changed = false;
         }
      }

      /// <summary>
      /// The stored value converted to the type of defaultValue, or defaultValue when the key is
      /// missing or its value does not convert.
      /// </summary>
      public object GetValue(string section, string key, object defaultValue)
      {
         string value;
         lock (sections)
         {
            if (!Section(section).TryGetValue(key, out value))
               return defaultValue;
         }
         if (defaultValue == null)
            return value;
         try
         {
            return Convert.ChangeType(value, defaultValue.GetType(), CultureInfo.InvariantCulture);
         }
         catch (FormatException)
         {
            return defaultValue;
         }
         catch (InvalidCastException)
         {
            return defaultValue;
         }
      }

      public void SetValue(string section, string key, object value)
      {
         string text = Convert.ToString(value, CultureInfo.InvariantCulture);
         lock (sections)
         {
            Dictionary<string, string> keys = Section(section);
            string old;
            if (!keys.TryGetValue(key, out old) || old != text)
            {
               keys[key] = text;
               changed = true;
            }
         }
      }

      private Dictionary<string, string> Section(string name)
      {
         Dictionary<string, string> keys;
         if (!sections.TryGetValue(name, out keys))
         {
            keys = new Dictionary<string, string>();
            sections[name] = keys;
         }
         return keys;
      }
   }
}
