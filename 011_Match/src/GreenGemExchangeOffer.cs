using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match;

[ProtoContract]
public class GreenGemExchangeOffer : ICloneable
{
    [YuzuMember]
    [ProtoMember(1)]
    public int CostTech;

    [YuzuMember]
    [ProtoMember(2)]
    public int CostScience;
    
    [YuzuMember]
    [ProtoMember(3)]
    public int CostArt;
    
    [YuzuMember]
    [ProtoMember(4)]
    public DateTime GeneratedTimeStamp;
    
    [YuzuBeforeSerialization]
    public void BeforeYuzuSerialization()
    {
        GeneratedTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(GeneratedTimeStamp);
    }
    
    #region Generated Code
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public GreenGemExchangeOffer DeepClone()
    {
        return (GreenGemExchangeOffer) this.MemberwiseClone();
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return this.DeepClone();
    }
    
    #endregion
}
