/*
 * Maps the update feed's XML: a Versions root holding repeated Version elements. Each has
 * BuildNumber and BuildTime attributes and repeated Features elements, read as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace iCareFone.Manager
{
    [XmlRoot("Versions")]
    public class Versions
    {
        [XmlElement("Version")]
        public List<Version> VersionList { get; set; }
    }

    public class Version
    {
        [XmlAttribute("BuildNumber")]
        public string BuildNumber { get; set; }
        [XmlAttribute("BuildTime")]
        public string BuildTime { get; set; }

        [XmlElement("Features")]
        public List<string> Features { get; set; }
    }
}
