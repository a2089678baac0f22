using System.Security;
using System.Xml.Serialization;

namespace SolroRix.Models
{
    /// <summary>
    /// The connection settings of the Connect to Server dialog; the password is saved only as
    /// EncryptedString.
    /// </summary>
    public class ConnectionInfo
    {
        public string ServerName { get; set; }
        public string UserName { get; set; }
        public AuthenticationType AuthType { get; set; }
        public bool RememberMe { get; set; }
        [XmlIgnore]
        public SecureString Password { get; set; }
        public byte[] EncryptedString { get; set; }
    }
}
