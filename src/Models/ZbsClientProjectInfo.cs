/*
 * Defines the object graph that XmlSerializer reads and writes for a PROJECT document. ProjectInfo
 * is the root: it holds flat string fields, lists of PackageInfo and DirectoryInfo, and one
 * VersionInfo, and each DirectoryInfo in turn holds ContentInfo entries. Every attribute fixes an
 * element name, so renaming a C# property leaves the XML unchanged, while changing an attribute
 * string breaks compatibility with existing files. No logic runs here, so callers build or
 * deserialize the graph and must handle lists and nested objects that stay null when their
 * elements are absent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZennoZa.Models
{
    /// <summary>
    /// The PROJECT root name applies only when ProjectInfo is the type handed to the serializer;
    /// nested classes take their element names from the attributes on the parent's properties
    /// instead.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("PROJECT")]
    public class ProjectInfo
    {
        /// <summary>
        /// All scalar fields are strings, so times, flags and numbers pass through as raw text with
        /// no parsing or validation; a null value causes the element to be left out on output.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ID")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlElement("YWLB")]
        public string YWLB { get; set; }

        [System.Xml.Serialization.XmlElement("ZBBH")]
        public string ZBBH { get; set; }

        [System.Xml.Serialization.XmlElement("XMMC")]
        public string XMMC { get; set; }

        [System.Xml.Serialization.XmlElement("LXSJ")]
        public string LXSJ { get; set; }

        [System.Xml.Serialization.XmlElement("CGFS")]
        public string CGFS { get; set; }

        [System.Xml.Serialization.XmlElement("KBSJ")]
        public string KBSJ { get; set; }

        [System.Xml.Serialization.XmlElement("KBDD")]
        public string KBDD { get; set; }

        [System.Xml.Serialization.XmlElement("DLJGMC")]
        public string DLJGMC { get; set; }

        [System.Xml.Serialization.XmlElement("LXDH")]
        public string LXDH { get; set; }

        [System.Xml.Serialization.XmlElement("XMLB")]
        public string XMLB { get; set; }

        [System.Xml.Serialization.XmlElement("XMFZR")]
        public string XMFZR { get; set; }

        [System.Xml.Serialization.XmlElement("BMGYSXH")]
        public string BMGYSXH { get; set; }

        [System.Xml.Serialization.XmlElement("GYSBH")]
        public string GYSBH { get; set; }

        [System.Xml.Serialization.XmlElement("GYSMC")]
        public string GYSMC { get; set; }

        [System.Xml.Serialization.XmlElement("DLJGLXR")]
        public string DLJGLXR { get; set; }

        [System.Xml.Serialization.XmlElement("SERVER_CERT")]
        public string SERVER_CERT { get; set; }

        [System.Xml.Serialization.XmlElement("JD_GYSXX_ZZDM")]
        public string JD_GYSXX_ZZDM { get; set; }

        [System.Xml.Serialization.XmlElement("ZB_BMGYS_GYSLXR")]
        public string ZB_BMGYS_GYSLXR { get; set; }

        [System.Xml.Serialization.XmlElement("ZB_BMGYS_GYSLXDH")]
        public string ZB_BMGYS_GYSLXDH { get; set; }

        [System.Xml.Serialization.XmlElement("HASKEY")]
        public string HASKEY { get; set; }

        [System.Xml.Serialization.XmlElement("UPLOADWJMC")]
        public string UPLOADWJMC { get; set; }

        [System.Xml.Serialization.XmlElement("CXBZ")]
        public string CXBZ { get; set; }

        [System.Xml.Serialization.XmlElement("PSLB")]
        public string PSLB { get; set; }

        [System.Xml.Serialization.XmlElement("FBKB")]
        public string FBKB { get; set; }

        [System.Xml.Serialization.XmlElement("JMLX")]
        public string JMLX { get; set; }

        [System.Xml.Serialization.XmlElement("JHGHQ")]
        public string JHGHQ { get; set; }

        [System.Xml.Serialization.XmlElement("ZLBZ")]
        public string ZLBZ { get; set; }

        [System.Xml.Serialization.XmlElement("TBBJ")]
        public string TBBJ { get; set; }

        /// <summary>
        /// XmlArray wraps the items in a PACKAGES element with one PACKAGE child per entry; the
        /// list is never initialized here, so after reading a document without PACKAGES it stays
        /// null and callers must check before iterating.
        /// </summary>
        [System.Xml.Serialization.XmlArray("PACKAGES")]
        [System.Xml.Serialization.XmlArrayItem("PACKAGE")]
        public List<PackageInfo> Packages { get; set; }

        /// <summary>
        /// Items are typed as object, so the serializer has no class to map PRODUCT children onto
        /// when reading, and when writing each item's runtime type must be one the serializer
        /// knows.
        /// </summary>
        [System.Xml.Serialization.XmlArray("PRODUCTS")]
        [System.Xml.Serialization.XmlArrayItem("PRODUCT")]
        public List<object> Products { get; set; }

        [System.Xml.Serialization.XmlArray("XYZBGHS")]
        [System.Xml.Serialization.XmlArrayItem("XYZBGH")]
        public List<object> XYZBGHS { get; set; }

        [System.Xml.Serialization.XmlArray("DIRECTORIES")]
        [System.Xml.Serialization.XmlArrayItem("DIRECTORY")]
        public List<DirectoryInfo> Directories { get; set; }

        /// <summary>
        /// A single nested element rather than a list; EXE_VERSION and FILE_VERSION are kept as
        /// text and never compared here.
        /// </summary>
        [System.Xml.Serialization.XmlElement("VERSION")]
        public VersionInfo Version { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one must stay if any other
        /// constructor is added to the class.
        /// </summary>
        public ProjectInfo()
        {
        }
    }

    public class VersionInfo
    {
        [System.Xml.Serialization.XmlElement("EXE_VERSION")]
        public string ExeVersion { get; set; }

        [System.Xml.Serialization.XmlElement("FILE_VERSION")]
        public string FileVersion { get; set; }

        public VersionInfo()
        {
        }
    }

    public class PackageInfo
    {
        /// <summary>
        /// ID here, in DirectoryInfo and in ContentInfo is a separate element scoped to its own
        /// parent, so the shared name does not collide across classes.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ID")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlElement("BMC")]
        public string BMC { get; set; }

        [System.Xml.Serialization.XmlElement("BMS")]
        public string BMS { get; set; }

        [System.Xml.Serialization.XmlElement("SFXY")]
        public string SFXY { get; set; }

        /// <summary>
        /// Like Products, catalog and must-respond entries are untyped objects, written as CATALOG
        /// and ITEM children of their wrapper elements.
        /// </summary>
        [System.Xml.Serialization.XmlArray("CATALOGS")]
        [System.Xml.Serialization.XmlArrayItem("CATALOG")]
        public List<object> Catalogs { get; set; }

        [System.Xml.Serialization.XmlArray("MUSTRESPONSEITEMS")]
        [System.Xml.Serialization.XmlArrayItem("ITEM")]
        public List<object> MustResponseItems { get; set; }

        public PackageInfo()
        {
        }
    }

    /// <summary>
    /// The class name matches System.IO.DirectoryInfo, so a file that imports both namespaces must
    /// qualify one of them.
    /// </summary>
    public class DirectoryInfo
    {
        [System.Xml.Serialization.XmlElement("ID")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlElement("FBH")]
        public string FBH { get; set; }

        [System.Xml.Serialization.XmlElement("ZLMC")]
        public string ZLMC { get; set; }

        [System.Xml.Serialization.XmlElement("MLLB")]
        public string MLLB { get; set; }

        [System.Xml.Serialization.XmlElement("MBTG")]
        public string MBTG { get; set; }

        [System.Xml.Serialization.XmlElement("SXH")]
        public string SXH { get; set; }

        [System.Xml.Serialization.XmlElement("DDCY")]
        public string DDCY { get; set; }

        /// <summary>
        /// Each string becomes a BID element inside SYBDS; an empty list writes an empty SYBDS
        /// element, while a null list omits it entirely.
        /// </summary>
        [System.Xml.Serialization.XmlArray("SYBDS")]
        [System.Xml.Serialization.XmlArrayItem("BID")]
        public List<string> SYBDS { get; set; }

        /// <summary>
        /// Contents nest under their directory, giving the path
        /// PROJECT/DIRECTORIES/DIRECTORY/CONTENTS/CONTENT.
        /// </summary>
        [System.Xml.Serialization.XmlArray("CONTENTS")]
        [System.Xml.Serialization.XmlArrayItem("CONTENT")]
        public List<ContentInfo> Contents { get; set; }

        public DirectoryInfo()
        {
        }
    }

    public class ContentInfo
    {
        [System.Xml.Serialization.XmlElement("ID")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlElement("NRLB")]
        public string NRLB { get; set; }

        [System.Xml.Serialization.XmlElement("NRMC")]
        public string NRMC { get; set; }

        [System.Xml.Serialization.XmlElement("LX")]
        public string LX { get; set; }

        /// <summary>
        /// NR carries the content as one string, escaped by the serializer on output and unescaped
        /// on input, with no further transformation.
        /// </summary>
        [System.Xml.Serialization.XmlElement("NR")]
        public string NR { get; set; }

        public ContentInfo()
        {
        }
    }
}
