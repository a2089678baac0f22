using System;
using System.Linq;
using System.Xml.Serialization;

namespace SolroRix.Common
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PatchFileVersion
    {

        private string buildField;

        private string levelField;

        private string supportedField;

        private string statusField;

        private byte urlTypeField;

        private string urlField;

        private string titleField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Build
        {
            get
            {
                return this.buildField;
            }
            set
            {
                this.buildField = value;
                this.SplitVersion();
                this.SQLServerVersion();
                Int32 major, minor, build, revision;

                SplitVersion(value, out major, out minor, out build, out revision);

                ProductSortingIndex = ((major * 100L + minor) * 100000 + build) * 100000 + revision;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Supported
        {
            get
            {
                return this.supportedField;
            }
            set
            {
                this.supportedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte UrlType
        {
            get
            {
                return this.urlTypeField;
            }
            set
            {
                this.urlTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }

        /// <summary>
        /// Gets or sets the MajorVersion(MJR) of the build.
        /// </summary>
        /// <value>
        /// The major version.
        /// </value>
        [XmlIgnore]
        public int MajorVersion { get; set; }

        /// <summary>
        /// Gets or sets the MinorVersion(MNR) of the build.
        /// </summary>
        /// <value>
        /// The minor version.
        /// </value>
        [XmlIgnore]
        public int MinorVersion { get; set; }

        /// <summary>
        /// Gets or sets the ActualBuild(BLD) from the patch file.
        /// </summary>
        /// <value>
        /// The actual build.
        /// </value>
        [XmlIgnore]
        public int ActualBuild { get; set; }

        /// <summary>
        /// Gets or sets the Product from the patch file.
        /// </summary>
        /// <value>
        /// The product.
        /// </value>
        [XmlIgnore]
        public string Product { get; set; }

        /// <summary>
        /// Gets or sets the sorting index used by the Hotfix Checker to sort the grid by server version.
        /// </summary>
        /// <value>
        /// The sorting index.
        /// </value>
        [XmlIgnore]
        public int SortingIndex { get; set; }

        /// <summary>
        /// Gets or sets the sorting index used by the SQL Server Inventory Check to sort the grid by product.
        /// </summary>
        /// <value>
        /// The product sorting index.
        /// </value>
        [XmlIgnore]
        public long ProductSortingIndex { get; set; }

        /// <summary>
        /// Splits the version into is major, minor and build components.
        /// </summary>
        private void SplitVersion()
        {
            MajorVersion = MinorVersion = ActualBuild = 0;

            if (!String.IsNullOrEmpty(Build))
            {
                string[] parts = Build.Split('.');

                if (parts.Length > 0)
                {
                    MajorVersion = Convert.ToInt32(parts[0]);
                }

                if (parts.Length > 1)
                {
                    MinorVersion = Convert.ToInt32(parts[1]);
                }

                if (parts.Length > 2)
                {
                    ActualBuild = Convert.ToInt32(parts[2]);
                }
            }
        }

        /// <summary>
        /// Sets the SQL Server version.
        /// </summary>
        private void SQLServerVersion()
        {
            switch (MajorVersion)
            {
                case 6:
                    Product = "SQL Server 6.5";
                    break;
                case 7:
                    Product = "SQL Server 7.0";
                    break;
                case 8:
                    Product = "SQL Server 2000";
                    break;
                case 9:
                    Product = "SQL Server 2005";
                    break;
                case 10:
                    if (MinorVersion == 50)
                    {
                        Product = "SQL Server 2008 R2";
                    }
                    else
                    {
                        Product = "SQL Server 2008";
                    }
                    break;
                case 11:
                    Product = "SQL Server 2012";
                    break;
                case 12:
                    Product = "SQL Server 2014";
                    break;
                default:
                    Product = "Unknown Version";
                    break;
            }
        }

        public static void SplitVersion(string version, out int major, out int minor, out int build)
        {
            major = minor = build = 0;

            if (!String.IsNullOrEmpty(version))
            {
                string[] parts = version.Split('.');

                if (parts.Length > 0)
                {
                    major = Convert.ToInt32(parts[0]);
                }

                if (parts.Length > 1)
                {
                    minor = Convert.ToInt32(parts[1]);
                }

                if (parts.Length > 2)
                {
                    build = Convert.ToInt32(parts[2]);
                }
            }
        }

        public static void SplitVersion(string version, out int major, out int minor, out int build, out int revision)
        {

            major = minor = build = revision = 0;

            if (!String.IsNullOrEmpty(version))
            {
                string[] parts = version.Split('.');

                if (parts.Length > 0)
                {
                    major = Convert.ToInt32(parts[0]);
                }

                if (parts.Length > 1)
                {
                    minor = Convert.ToInt32(parts[1]);
                }

                if (parts.Length > 2)
                {
                    build = Convert.ToInt32(parts[2]);
                }

                if (parts.Length > 3)
                {
                    revision = Convert.ToInt32(parts[3]);
                }
            }
        }
    }
}
