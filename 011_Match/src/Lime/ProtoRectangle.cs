/*
 * Wraps a rectangle and a date/time as protobuf and Yuzu serializable classes, with implicit
 * conversions to and from the engine types so they can be used interchangeably.
 */
using System;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Lime
{
    [ProtoContract]
    public class ProtoRectangle : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public ProtoVector2 A;

        [YuzuMember]
        [ProtoMember(2)]
        public ProtoVector2 B;

        public object Clone() => new ProtoRectangle { A = A, B = B };

        /// <summary>
        /// Conversion passes A as the first corner pair and B as the second, so A.X and A.Y come
        /// first in the Rectangle constructor.
        /// </summary>
        public static implicit operator Rectangle(ProtoRectangle v) => new Rectangle(v.A.X, v.A.Y, v.B.X, v.B.Y);
        public static implicit operator ProtoRectangle(Rectangle v) => new ProtoRectangle { A = v.A, B = v.B };
    }

    [ProtoContract]
    public class ProtoDateTime : ICloneable
    {
        /// <summary>
        /// Only written through the DateTime setter, so every stored value, including those from
        /// implicit conversion and Clone, has gone through the converter.
        /// </summary>
        private DateTime dateTime;

        [YuzuMember]
        [ProtoMember(1)]
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = Match.DateTimeConverter.ConvertUtcDateTimeToUnspecified(value); }
        }

        public static implicit operator DateTime(ProtoDateTime pdt) => pdt.DateTime;
        public static implicit operator ProtoDateTime(DateTime dt) => new ProtoDateTime { DateTime = dt };

        public object Clone() => new ProtoDateTime { DateTime = DateTime };
    }
}
