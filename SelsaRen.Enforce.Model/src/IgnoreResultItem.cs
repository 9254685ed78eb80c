/*
 * Records one ignored result by rule Guid and object, with a reason that starts empty.
 */
using System;

namespace SelsaRen.Enforce.Model
{
    public class IgnoreResultItem
    {
        public Guid RuleGuid { get; set; }
        public string ObjectName { get; set; }
        public string Reason { get; set; } = string.Empty;
        public string OwnerOrSchema { get; set; }
        public string Position { get; set; }
    }
}
