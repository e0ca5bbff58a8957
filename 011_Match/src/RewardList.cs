using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using System;
using System.CodeDom.Compiler;
using Yuzu;

namespace Match;

[ProtoContract]
public class RewardList : ICloneable
{
    [YuzuMember]
    [ProtoMember(1)]
    public List<ChestBonus> Value = new List<ChestBonus>();
    
    public static RewardList Create(IEnumerable<ChestBonus> rewards)
    {
        return new RewardList { Value = rewards.ToList()};
    }

    public static RewardList Create(List<ChestBonus> rewards)
    {
        return new RewardList { Value = rewards };
    }

    public static List<RewardList> Create(IEnumerable<List<ChestBonus>> rewards)
    {
        return rewards.Select(r => Create(r)).ToList();
    }
    
    #region Generated Code
    
    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public RewardList DeepClone()
    {
        var other = (RewardList) this.MemberwiseClone();
        if (this.Value != null)
        {
            other.Value = new List<ChestBonus>(this.Value.Count);
            foreach (var item in this.Value)
            {
               other.Value.Add(item?.DeepClone());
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
