/*
 * Persisted offer-wall state holding badge progress, popup progress and the time an impression was
 * sent. It is serialized with both Yuzu and protobuf. DeepClone copies each member so that a clone
 * and its source share no mutable objects.
 */
using System;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Advertisement
{
    [ProtoContract]
    public class OfferWallData : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public BadgeProgress BadgeProgress = new BadgeProgress();

        [YuzuMember]
        [ProtoMember(2)]
        public PopupProgress PopupProgress = new PopupProgress();

        [YuzuMember]
        [ProtoMember(3)]
        public ProtoDateTime ImpressionSentTime = new ProtoDateTime();

        public OfferWallData DeepClone()
        {
            var clone = (OfferWallData)MemberwiseClone();
            // Null members stay null in the clone instead of throwing.
            clone.BadgeProgress = BadgeProgress?.DeepClone();
            clone.PopupProgress = PopupProgress?.DeepClone();
            if (ImpressionSentTime != null)
            {
                clone.ImpressionSentTime = (ProtoDateTime)ImpressionSentTime.Clone();
            }
            return clone;
        }

        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
