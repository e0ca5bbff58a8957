using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.CityResourceOfferPack;

[ProtoContract]
public class Progress : ICloneable
{
    [YuzuMember, ProtoMember(1)]
    public SortedDictionary<string, CityProgress> PerCityProgress { get; set; } = new();

    [YuzuMember, ProtoMember(2)]
    public bool DisablePromoAutoOpen { get; set; }
    
    [YuzuMember, ProtoMember(3)]
    public City CurrentPurchaseLocation { get; set; }

    public CityProgress GetOrAddCityProgress(string cityId)
    {
        if (!PerCityProgress.TryGetValue(cityId, out var cityProgress))
        {
            PerCityProgress[cityId] = cityProgress = new();
        }
        return cityProgress;
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public Progress DeepClone()
    {
        return (Progress)MemberwiseClone();
    }
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return DeepClone();
    }
}

[ProtoContract]
public class CityProgress
{
    [YuzuMember, ProtoMember(1)] 
    public ProtoDateTime OfferGenerationAvailableTime { get; set; } = new();

    [YuzuMember, ProtoMember(2)]
    public OfferProgress Offer { get; set; }

    [YuzuMember("NextAvailableKb"), ProtoMember(3)]
    public int LastOfferKB { get; set; }
    
    [YuzuMember, ProtoMember(4)]
    public bool Introduced { get; set; }

    [YuzuMember, ProtoMember(5)]
    public bool CurrentKBDialogShown { get; set; }
    
    [YuzuMember, ProtoMember(6)]
    public bool PromoShownOnCurrentKB { get; set; }

}

[ProtoContract]
public class OfferProgress : IOfferProgress
{
    [YuzuMember, ProtoMember(1)]
    public Resources Resources { get; set; }

    [YuzuMember, ProtoMember(2)]
    public int Price { get; set; }
    
    [YuzuMember, ProtoMember(3)]
    public UnlockRange UnlockRange { get; set; }
    
    [YuzuMember, ProtoMember(4)]
    public int GeneratedForKbIndex { get; set; }
    
    [YuzuMember, ProtoMember(5)]
    public OfferType Type { get; set; }
    
    [YuzuMember, ProtoMember(6)]
    public int PurchaseIndex { get; set; }
}
