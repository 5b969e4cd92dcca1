using System.IO;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace CommonNamespace {
    internal class Serializer {

        public static bool Save(object obj, string filename) {
	    bool returnValue = false;
	    // A bare file name has no directory part, so CreateDirectory throws and Save returns false
	    // without writing.
	    string path = Path.GetDirectoryName(filename);
	    try {
		if (!Directory.Exists(path)) {
		    Directory.CreateDirectory(path);
		}
	    } catch (Exception) {
		return false;
	    }
            // The file is truncated here, so a failed serialization leaves it empty or partial
            // while Save returns false.
            StreamWriter rdr = new StreamWriter(filename, false, System.Text.Encoding.UTF8);
            try
            {
                XmlSerializer ser = new XmlSerializer(obj.GetType());
                ser.Serialize(rdr, obj);
		returnValue = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                rdr.Close();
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
                        // A document with a DTD throws and Load returns null; null is also
                        // returned for a missing file or one that does not match the type.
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
