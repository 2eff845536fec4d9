/*
 * Holds the plugin's two settings and converts them to and from an XML string with XmlSerializer,
 * so the host can store them as text. PI deserializes the host's string when loading and
 * serializes the object after edits.
 */
namespace J2_Selling_Price_Margins_PI
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    public class clsPluginSettings
    {
        private bool _Enabled;
        private byte _SortOrder;

        /// <summary>
        /// These defaults match the DefaultValue attributes, so XmlSerializer omits values still at
        /// their defaults, and deserialization restores them through this constructor.
        /// </summary>
        public clsPluginSettings()
        {
            Enabled = true;
            SortOrder = 100;
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
            }
        }

        [DefaultValue((byte)100)]
        public byte SortOrder
        {
            get
            {
                return _SortOrder;
            }

            set
            {
                _SortOrder = value;
            }
        }


        public static clsPluginSettings DeserializeFromXML(string XMLString)
        {
            clsPluginSettings oSettings;

            var ser = new XmlSerializer(typeof(clsPluginSettings));
            using (var ms = new MemoryStream())
            {
                // ASCII gives one byte per character, so the string length equals the byte count
                // written; characters outside ASCII become '?'.
                ms.Write(Encoding.ASCII.GetBytes(XMLString), 0, XMLString.Length);
                ms.Seek(0, SeekOrigin.Begin);
                // An empty string leaves the stream empty and produces default settings instead of
                // a deserialization error.
                if (ms.Length > 0)
                {
                    oSettings = (clsPluginSettings)ser.Deserialize(ms);
                }
                else
                {
                    oSettings = new clsPluginSettings();
                }
                ms.Close();
            }

            return oSettings;
        }

        /// <summary>
        /// Any serialization error calls Debugger.Break and returns an empty string, which
        /// DeserializeFromXML later turns into default settings.
        /// </summary>
        public string SerializeToXML()
        {
            string sResult = "";

            try
            {
                var oSerializer = new XmlSerializer(GetType());
                using (var oMemoryStream = new MemoryStream())
                {
                    oSerializer.Serialize(oMemoryStream, this);
                    oMemoryStream.Seek(0, SeekOrigin.Begin);
                    sResult = new StreamReader(oMemoryStream, Encoding.UTF8).ReadToEnd();
                    oMemoryStream.Close();
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }

            return sResult;
        }
    }
}
