/*
 * Holds the access level for group members and for everyone else, and converts it to and from a
 * JSON object whose "other" and "member" fields hold the levels as integers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using BrainCloud.JsonFx.Json;
namespace BrainCloud.Common
{
    public class GroupACL {
        /// <summary>
        /// Members use default numbering, so in JSON None is 0, ReadOnly is 1 and ReadWrite is 2.
        /// </summary>
        public enum Access {
            None,
            ReadOnly,
            ReadWrite,
        }

        public GroupACL.Access Other {get; set;}
        public GroupACL.Access Member {get; set;}

        public GroupACL()
        {}

        public GroupACL(GroupACL.Access otherAccess, GroupACL.Access memberAccess)
        {
            this.Other = otherAccess;
            this.Member = memberAccess;
        }

        public static GroupACL CreateFromJson(string json)
        {
            GroupACL groupAcl = new GroupACL();
            groupAcl.ReadFromJson(json);

            return groupAcl;
        }

        public void ReadFromJson(string json)
        {
            Dictionary<string, object> data = JsonReader.Deserialize<Dictionary<string, object>>(json);
            // The cast unboxes straight to the enum, so it works only if the deserialized value is
            // a boxed int; a missing key throws KeyNotFoundException from the dictionary indexer.
            this.Other = (GroupACL.Access)data["other"];
            this.Member = (GroupACL.Access)data["member"];
        }

        public string ToJsonString()
        {
            Dictionary<string, object> jsonData = new Dictionary<string, object>();
            // The enum is stored as int so the output holds the same numbers that ReadFromJson
            // casts back.
            jsonData.Add("other", (int)this.Other);
            jsonData.Add("member", (int)this.Member);

            return JsonWriter.Serialize(jsonData);
        }
    }
}
