/*
 * A plain set of string fields describing one build-list entry, with no logic or validation.
 */
using System;

namespace SolroRix.Models
{
    public class ManageBuildListModel
    {
        public String Build { get; set; }
        public String Product { get; set; }
        public String Level { get; set; }
        public String Supported { get; set; }
        public String SupportedStatus { get; set; }
        public String Description { get; set; }
        public String KBLink { get; set; }
    }
}
