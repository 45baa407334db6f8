/*
 * Maps a driver catalogue XML: a Drivers root holds DriverItem elements, each carrying Name,
 * OSType and RemoteUri attributes plus DriverFileInfo children that name its files.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DriverInstaller
{
   [XmlRoot("Drivers")]
    public class Drivers
    {
       /// <summary>
       /// DriverItem elements sit directly under the root, with no wrapping list element.
       /// </summary>
       [XmlElement("DriverItem")]
        public List<DriverItem> DriverItems { get; set; }

    }

    public class DriverItem
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("OSType")]
        public string OSType { get; set; }

        [XmlAttribute("RemoteUri")]
        public string RemoteUri { get; set; }

        [XmlElement("DriverFileInfo")]
        public List<DriverFileInfo> DriverFileInfos { get; set; }

    }

    public class DriverFileInfo
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
