/*
 * Holds the connection state plus three click flags. Every runtime property is marked XmlIgnore,
 * so only the three flags take part in XML serialization. The constructor gives the connection
 * parameters and the server list non-null empty defaults.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolroRix.Models
{
    [System.Serializable]
    public class HostInformation
    {
        public HostInformation()
        {
            this.ConnectionParameters = new ConnectionInfo
            {
                ServerName = string.Empty,
                UserName = string.Empty
            };
            this.ConnectedServers = new List<string>();
        }

        [XmlIgnore]
        public ConnectionStatus Status { get; set; }
        [XmlIgnore]
        public ConnectionInfo ConnectionParameters { get; set; }
        [XmlIgnore]
        public bool IsAutoConnected { get; set; }
        [XmlIgnore]
        public List<string> ConnectedServers { get; set; }
        public bool IsLevelUpClicked { get; set; }
        public bool IsResourceesClicked { get; set; }
        public bool IsMoreFreeToolsClicked { get; set; }
    }
}
