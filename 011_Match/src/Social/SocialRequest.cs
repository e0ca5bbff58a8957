/*
 * Inbox request carried between players, marked for both Yuzu and protobuf serialization with
 * fixed member numbers. RequestType maps the stored Type string to a SocialRequestType by
 * comparing it with each enum value's GetId, and is null when none matches.
 */
using System;
using ProtoBuf;
using Yuzu;

namespace Match.Social
{
    [Serializable]
    [ProtoContract]
    public class SocialRequest
    {
        [YuzuMember]
        [ProtoMember(1)]
        public string Id;
        [YuzuMember]
        [ProtoMember(2)]
        public string FriendId;
        [YuzuMember]
        [ProtoMember(3)]
        public string Message;
        [YuzuMember]
        [ProtoMember(4)]
        public string Type;
        [YuzuMember]
        [ProtoMember(5)]
        public DateTime CreationDateTime;
        [YuzuMember]
        [ProtoMember(6)]
        public DateTime? ExpirationDateTime;

        [YuzuMember]
        [ProtoMember(7)]
        public string FriendName;

        /// <summary>
        /// Has no serialization attribute, so neither serializer writes it.
        /// </summary>
        public bool Dummy;

        public SocialRequestType? RequestType
        {
            get
            {
                return GetRequestType();
            }
        }
        public static bool ValidateRequestType(string requestTypeId)
        {
            return (RequestTypeStringToEnum(requestTypeId) != null);
        }

        /// <summary>
        /// Checks every enum value without stopping early, so if two values shared an id the last
        /// one in enum order would win.
        /// </summary>
        public static SocialRequestType? RequestTypeStringToEnum(string requestTypeId)
        {
            SocialRequestType? result = null;
            foreach (var item in Enum.GetValues(typeof(SocialRequestType)))
            {
                if (((SocialRequestType)item).GetId() == requestTypeId)
                {
                    result = (SocialRequestType)item;
                }
            }

            return result;
        }

        SocialRequestType? GetRequestType()
        {
            return RequestTypeStringToEnum(Type);
        }
    }
}
