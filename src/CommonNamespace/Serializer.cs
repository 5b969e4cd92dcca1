/*
 * Save writes an object as UTF-8 XML through XmlSerializer for the object's runtime type, creating
 * the target folder when needed, and reports success as a bool instead of throwing. Load reads
 * such a file back for a type the caller gives, with DTDs prohibited and no resolver, and returns
 * null when the file is missing or any step fails. The two only pair up when Load gets the type
 * that Save's object had.
 */
using System.IO;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace CommonNamespace {
    internal class Serializer {

        public static bool Save(object obj, string filename) {
	    bool returnValue = false;
	    // A bare file name has no directory part and is written to the current folder.
	    string path = Path.GetDirectoryName(filename);
	    try {
		// An empty directory part skips creation, and a failure to create the folder returns false
		// before anything is serialized.
		if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) {
		    Directory.CreateDirectory(path);
		}
	    } catch (Exception) {
		return false;
	    }
            // The object is serialized in memory first, so a failed serialization leaves the
            // existing file as it was.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.UTF8);
            try
            {
                // A null obj throws here inside the try, so Save returns false.
                XmlSerializer ser = new XmlSerializer(obj.GetType());
                ser.Serialize(writer, obj);
                writer.Flush();
                File.WriteAllBytes(filename, stream.ToArray());
		returnValue = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                writer.Close();
            }
	    return returnValue;
        }

        public static object Load(Type type, string filename) {
            object obj = null;
            if (File.Exists(filename)) {
                using (StreamReader rdr = new StreamReader(filename, System.Text.Encoding.UTF8)) {
                    try {
                        XmlSerializer ser = new XmlSerializer(type);
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // A document that carries a DTD makes the reader throw, and Load turns
                        // that into null.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        using (XmlReader xmlReader = XmlReader.Create(rdr, settings)) {
                            obj = ser.Deserialize(xmlReader);
                        }
                    } catch (Exception) {
                    } finally {
                        rdr.Close();
                    }
                }
            }
	    return obj;
        }
    }
}
