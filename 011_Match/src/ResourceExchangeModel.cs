using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match;

[ProtoContract]
public class ResourceExchangeSellOffer : ICloneable 
{
    [YuzuMember]
    [ProtoMember(1)]
    public ExchangeDialog.Resource ResourceType;
    
    [YuzuMember]
    [ProtoMember(2)]
    public int OffersGold;
    
    #region Generated Code
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public ResourceExchangeSellOffer DeepClone()
    {
        return (ResourceExchangeSellOffer) this.MemberwiseClone();
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return this.DeepClone();
    }
    
    #endregion
}

[ProtoContract]
public class ResourceExchangeSellOffers : ICloneable
{
    [YuzuMember]
    [ProtoMember(1)]
    public List<ResourceExchangeSellOffer> Offers = new List<ResourceExchangeSellOffer>();
    
    [YuzuMember]
    [ProtoMember(2)]
    public DateTime GeneratedTimeStamp;
    
    [YuzuBeforeSerialization]
    public void BeforeYuzuSerialization()
    {
        GeneratedTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(GeneratedTimeStamp);
    }
    
    #region Generated Code
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public ResourceExchangeSellOffers DeepClone()
    {
        var other = (ResourceExchangeSellOffers) this.MemberwiseClone();
        if (this.Offers != null)
        {
            other.Offers = new List<ResourceExchangeSellOffer>(this.Offers.Count);
            foreach (var item in this.Offers)
            {
               other.Offers.Add(item?.DeepClone());
            }
        }
        return other;
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return this.DeepClone();
    }
    
    #endregion
}
