using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match;

[ProtoContract]
public class VoucherSpendTransaction : ICloneable
{    
    [YuzuMember]
    [ProtoMember(1)]
    public int Duration;
    
    [YuzuMember]
    [ProtoMember(2)]
    public int City;
    
    [YuzuMember]
    [ProtoMember(3)]
    public DateTime TimeStamp;
    
    [YuzuMember]
    [ProtoMember(4)]
    public int Tier;
    
    [YuzuBeforeSerialization]
    public void BeforeYuzuSerialization()
    {
        TimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(TimeStamp);
    }
    
    #region Generated Code
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public VoucherSpendTransaction DeepClone()
    {
        return (VoucherSpendTransaction) this.MemberwiseClone();
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return this.DeepClone();
    }
    
    #endregion
}
