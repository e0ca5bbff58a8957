using System.CodeDom.Compiler;
using System;
using System.Collections.Generic;
using System.Linq;
using Match;
using Match.Avatars;
using Match.BuildYourIsland;
using Match.ExtraLives;
using ProtoBuf;
using Yuzu;

namespace Match;

[ProtoContract]
public class ChestBonus: ICloneable, IDeepEquals<ChestBonus>
{
    #region Fields

    [YuzuMember]
    [ProtoMember(1)]
    public ChestBonusType Type;

    [YuzuMember]
    [ProtoMember(2)]
    public int Amount;

    [YuzuMember]
    [ProtoMember(3)]
    public string StatueId;
    [YuzuMember]
    [ProtoMember(4)]
    public string AreaId;
    [YuzuMember]
    [ProtoMember(5)]
    public string UpgradeId;
    [YuzuMember]
    [ProtoMember(6)]
    public string EffectId;
    [YuzuMember]
    [ProtoMember(7)]
    public string SpotId;
    [YuzuMember]
    [ProtoMember(8)]
    public string SkinId;
    [YuzuMember]
    [ProtoMember(9)]
    public string AvatarElementId;

    #endregion // Fields

    #region Constructors

    public ChestBonus()
    {
    }

    public ChestBonus(ChestBonusType type, int amount, string statueId = null)
    {
        Type = type;
        Amount = amount;
        StatueId = statueId;
    }

    #endregion
    
    public string Id()
    {
        return Type.ToString();
    }

    public bool IsResource
    {
        get { return IsResourceType(Type); }
    }

    public bool IsBooster
    {
        get { return IsBoosterType(Type); }
    }

    public bool IsPowerUp
    {
        get { return IsPowerUpType(Type); }
    }

    public bool IsChest
    {
        get { return IsChestType(Type); }
    }

    public bool IsLevelHelper
    {
        get { return IsLevelHelperType(Type); }
    }

    public bool IsTimedBooster
    {
        get { return IsTimedBoosterType(Type); }
    }

    public bool IsTimedBonus
    {
        get { return IsTimedBonusType(Type); }
    }

    public bool IsBuildYourIsland
    {
        get { return IsBuildYourIslandType(Type); }
    }

    public bool IsAvatarElement => Type == ChestBonusType.AvatarElement;
    public bool IsExtraLives => Type is ChestBonusType.ExtraLives1 or ChestBonusType.ExtraLives2 or ChestBonusType.ExtraLives6;
    /// <summary>A spot skin that names its area, spot and skin, not one picked at random.</summary>
    public bool IsExactBuildYourIslandSkin() => Type == ChestBonusType.BuildYourIslandSpotSkin && AreaId != null && SpotId != null && SkinId != null;

    public override string ToString()
    {
        return String.Format("{0} ({1})", Type.ToString(), Amount);
    }

    public static bool IsAvailable(ChestBonusType type)
    {
        BoosterType boosterType;
        if (TryGetBoosterType(type, out boosterType))
        {
            return Boosters.GetUnlocked(City.Sydney).Contains(boosterType);
        }

        PowerUpType powerUpType;
        if (TryGetPowerUpType(type, out powerUpType))
        {
            return PowerUps.GetUnlocked(City.Sydney).Contains(powerUpType);
        }

        if (type == ChestBonusType.GreenGems && The.Progress.GetCurrentCity() == City.Sydney)
        {
            return false;
        }
        
        if (type == ChestBonusType.Lives && The.Progress.Lives == The.Progress.GetMaxLives())
        {
            return false;
        }
        
        if (type == ChestBonusType.InfiniteLives && The.Progress.AreTravelsDisabledForCheater())
        {
            return false;
        }

        if (type == ChestBonusType.AvatarElement && !The.Config.NewAvatarsEnabled)
        {
            return false;
        }

        return true;
    }

    public static bool TryGetBoosterType(ChestBonusType type, out BoosterType booster)
    {
        switch (type)
        {
            case ChestBonusType.Energy:
                booster = BoosterType.Energy;
                return true;
                
            case ChestBonusType.Lightning:
                booster = BoosterType.Lightning;
                return true;
                
            case ChestBonusType.Kites:
                booster = BoosterType.Kites;
                return true;
                
            case ChestBonusType.PlasmaBall:
                booster = BoosterType.PlasmaBall;
                return true;
        
            default:
                booster = BoosterType.Energy;
                return false;
        }
    }

    public static bool TryGetPowerUpType(ChestBonusType type, out PowerUpType powerUp)
    {
        switch (type)
        {
            case ChestBonusType.Shovel:
                powerUp = PowerUpType.Shovel;
                return true;
                
            case ChestBonusType.ExtraMoves:
                powerUp = PowerUpType.ExtraMoves;
                return true;
            
            case ChestBonusType.ExtraTime:
                powerUp = PowerUpType.ExtraTime;
                return true;
                
            case ChestBonusType.Earthquake:
                powerUp = PowerUpType.Earthquake;
                return true;
                
            case ChestBonusType.Wind:
                powerUp = PowerUpType.Wind;
                return true;
                
            case ChestBonusType.BombFreeze:
                powerUp = PowerUpType.BombFreeze;
                return true;
                
            case ChestBonusType.Waterfall:
                powerUp = PowerUpType.Waterfall;
                return true;
                
            case ChestBonusType.Cloud:
                powerUp = PowerUpType.Cloud;
                return true;
                
            case ChestBonusType.Oasis:
                powerUp = PowerUpType.Oasis;
                return true;
                
            case ChestBonusType.Stripes:
                powerUp = PowerUpType.Stripes;
                return true;
                
            case ChestBonusType.FrozenTime:
                powerUp = PowerUpType.FrozenTime;
                return true;
                
            case ChestBonusType.SonicWave:
                powerUp = PowerUpType.SonicWave;
                return true;
                
            case ChestBonusType.ColorBomb:
                powerUp = PowerUpType.ColorBomb;
                return true;
                
            case ChestBonusType.Shuffle:
                powerUp = PowerUpType.Shuffle;
                return true;
                
            case ChestBonusType.Sunshine:
                powerUp = PowerUpType.Sunshine;
                return true;
        
            default:
                powerUp = PowerUpType.Shovel;
                return false;
        }
    }

    public static bool TryGetChestKind(ChestBonusType type, out ChestKind kind)
    {
        switch (type)
        {
            case ChestBonusType.BronzeChest:
                kind = ChestKind.Bronze;
                return true;
                
            case ChestBonusType.SilverChest:
                kind = ChestKind.Silver;
                return true;
                
            case ChestBonusType.GoldChest:
                kind = ChestKind.Gold;
                return true;
                
            case ChestBonusType.DiamondChest:
                kind = ChestKind.Diamond;
                return true;

            default:
                kind = ChestKind.Bronze;
                return false;
        }
    }

    public static bool TryGetLevelHelperBonusValue(ChestBonusType type, out int value)
    {
        switch (type)
        {
            case ChestBonusType.LevelHelperBonus1:
                value = 1;
                return true;            
            case ChestBonusType.LevelHelperBonus2:
                value = 2;
                return true;            
            case ChestBonusType.LevelHelperBonus3:
                value = 3;
                return true;            
            case ChestBonusType.LevelHelperBonus4:
                value = 4;
                return true;            
            case ChestBonusType.LevelHelperBonus5:
                value = 5;
                return true;            

            default:
                value = default;
                return false;
        }
    }

    public static bool IsLevelHelperType(ChestBonusType type)
    {
        int value;
        return TryGetLevelHelperBonusValue(type, out value);
    }

    public static bool IsChestType(ChestBonusType type)
    {
        ChestKind kind;
        return TryGetChestKind(type, out kind);
    }

    public void Apply(GameProgress progress)
    {
        Apply(progress.GetCurrentCity(), progress);
    }

    public void Apply(City city, GameProgress progress)
    {
        Apply(progress.GetCityData(city), progress);
    }

    public void Apply(CityData cityData, GameProgress progress)
    {
        switch (Type)
        {
           case ChestBonusType.BombFreeze:
                progress.PowerUpFreezerCount += Amount;
                break;
                
            case ChestBonusType.Cloud:
                progress.PowerUpCloudCount += Amount;
                break;
                
            case ChestBonusType.ColorBomb:
                progress.PowerUpColorBombCount += Amount;
                break;
                
            case ChestBonusType.Earthquake:
                progress.PowerUpEarthquakeCount += Amount;
                break;
                
            case ChestBonusType.ExtraMoves:
                progress.PowerUpExtraMovesCount += Amount;
                break;
                
            case ChestBonusType.ExtraTime:
                progress.PowerUpExtraTimeCount += Amount;                
                break;
                
            case ChestBonusType.FrozenTime:
                progress.PowerUpFrozenTimeCount += Amount;
                break;
                
            case ChestBonusType.Oasis:
                progress.PowerUpOasisCount += Amount;
                break;

            case ChestBonusType.Shovel:
                progress.PowerUpShovelCount += Amount;
                break;
                
            case ChestBonusType.Shuffle:
                progress.PowerUpShuffleCount += Amount;
                break;
                
            case ChestBonusType.SonicWave:
                progress.PowerUpSonicWaveCount += Amount;
                break;
                
            case ChestBonusType.Stripes:
                progress.PowerUpStripesCount += Amount;
                break;
                
            case ChestBonusType.Waterfall:
                progress.PowerUpWaterfallCount += Amount;
                break;
                
            case ChestBonusType.Wind:
                progress.PowerUpWindCount += Amount;
                break;
            
            case ChestBonusType.Sunshine:
                progress.PowerUpSunshineCount += Amount;
                break;
                
            case ChestBonusType.BronzeChest:
                break;
                
            case ChestBonusType.SilverChest:
                break;
                
            case ChestBonusType.GoldChest:
                break;
                
            case ChestBonusType.DiamondChest:
                break;     
                
            case ChestBonusType.Energy:
                progress.BoosterEnergyCount += Amount;
                break;
                
            case ChestBonusType.Kites:
                progress.BoosterKitesCount += Amount;
                break;
                
            case ChestBonusType.Lightning:
                progress.BoosterLightningCount += Amount;
                break;
                
            case ChestBonusType.PlasmaBall:
                progress.BoosterPlasmaBallCount += Amount;
                break;
                
            case ChestBonusType.Coins:
                progress.Gold += Amount;
                break;

            case ChestBonusType.GreenGems:
                progress.GemsResources += Amount;
                break;

            case ChestBonusType.Tech:
                cityData.TechResources += Amount;
                break;
                
            case ChestBonusType.Science:
                cityData.ScienceResources += Amount;
                break;
                
            case ChestBonusType.Art:
                cityData.ArtResources += Amount;
                break;
            
            case ChestBonusType.SilverKey:
                break;                
            
            case ChestBonusType.GoldKey:
                break;

            case ChestBonusType.RewardCalendarStreak:
                if (progress.RewardCalendarProgress.Progression < Amount)
                {
                    progress.RewardCalendarProgress.Progression = Amount;
                }
                break;                
            
            case ChestBonusType.Lives:
                progress.AddLives(Amount);
                break;
            
            case ChestBonusType.Vouchers:
                progress.Vouchers += Amount;
                break;

            case ChestBonusType.InfiniteLives:
                progress.EnableInfiniteLives(Amount);
                break;

            case ChestBonusType.InfiniteEnergy:
            case ChestBonusType.InfiniteLightning:
            case ChestBonusType.InfiniteKites:
            case ChestBonusType.InfinitePlasmaBall:
                ApplyTimedBooster(progress, Type, Amount);
                break;

            case ChestBonusType.ResourcesForKB:
                ApplyResourcesForKB(progress, Amount);
                break;

            case ChestBonusType.LevelHelperBonus1:
            case ChestBonusType.LevelHelperBonus2:
            case ChestBonusType.LevelHelperBonus3:
            case ChestBonusType.LevelHelperBonus4:
            case ChestBonusType.LevelHelperBonus5:
                int levelHelperCount;
                TryGetLevelHelperBonusValue(Type, out levelHelperCount);
                progress.ApplyLevelHelperBonus(levelHelperCount, Amount);
                break;
            
            case ChestBonusType.ExtraLives1:
            case ChestBonusType.ExtraLives2:
            case ChestBonusType.ExtraLives6:
                The.EventManager.ExtraLives.First(e => e.BonusType == Type)
                    .ApplyBonus(TimeSpan.FromSeconds(Amount), progress);
                break;

            case ChestBonusType.BingoBall:
                The.EventManager.ActualBingo.GenerateBingoBalls(Amount);
                break;
            
            case ChestBonusType.BuildYourIslandTickets:
                The.EventManager.BuildYourIsland.EconomyManager.IncreaseTickets(Amount);
                break;
            
            case ChestBonusType.BuildYourIslandPearls:
                The.EventManager.BuildYourIsland.EconomyManager.IncreasePearls(Amount);
                break;

            case ChestBonusType.BuildYourIslandSpotSkin:
                var spotSkinModel = The.EventManager.BuildYourIsland;
                for (var i = 0; i < Amount; i++)
                {
                    var skinData = new SpotSkinRewardData
                    {
                        AreaId = AreaId,
                        SpotId = SpotId,
                        SkinId = SkinId
                    };
                    spotSkinModel.EconomyManager.ScheduleReward(skinData);
                }
                break;
            
            case ChestBonusType.BuildYourIslandUpgrade:
                var upgradeModel = The.EventManager.BuildYourIsland;
                 var upgradeData = new SpotSkinRewardData
                 {
                     AreaId = AreaId,
                     UpgradeId = UpgradeId
                 };
                 upgradeModel.EconomyManager.ScheduleReward(upgradeData);
                break;
            
            case ChestBonusType.BuildYourIslandEffect:
                var effectModel = The.EventManager.BuildYourIsland;
                var effectData = new SpotSkinRewardData
                {
                    AreaId = AreaId,
                    EffectId = EffectId
                };
                effectModel.EconomyManager.ScheduleReward(effectData);
                break;
            
            case ChestBonusType.BuildYourIslandMonumentStatueSkin:
                var BYIModel = The.EventManager.BuildYourIsland;
                Exception exception = null;
                if (BYIModel.TryGetModel(out var byiModel))
                {
                    if (byiModel.MonumentStatues.TryGetValue(StatueId, out var statueModel))
                    {
                        if (!BYIModel.EconomyManager.TryUnlockMonumentStatue(statueModel))
                        {
                            exception = new IslandRewardApplyException($"Could not unlock requested statue '{statueModel}'");
                        }
                    }
                    else
                    {
                        exception = new IslandRewardApplyException("Could not find statue with id '" + StatueId + "'");
                    }
                }
                else
                {
                    exception = new IslandRewardApplyException("Island model not built, skip statue reward '" + StatueId + "'");
                }


                if (exception != null)
                {
                    Crashlytics.RecordException(exception);
                }

                break;
            case ChestBonusType.BuildYourIslandTicketMania:
                The.EventManager.BuildYourIsland.TicketMania.ActivateForDuration(TimeSpan.FromSeconds(Amount));
                break;
            
            case ChestBonusType.VIPAccount:
                The.EventManager.VIPAccount.OnPurchased(TimeSpan.FromSeconds(Amount));
                break;

            case ChestBonusType.AvatarElement:
                var library = new AvatarLibrary(The.Config.AvatarsConfig);
                if (library.TryGetModelByAvatarElementId(AvatarElementId, out var model))
                {
                    The.Progress.AddAvatarElementToProgress(model.Data);
                }
                else
                {
                    throw new AvatarElementRewardApplyException("'" + AvatarElementId + "' avatar element not found");
                }
                
                break;
        }
    }

    public static BoosterType ConvertFromTimedToNormalBooster(ChestBonusType chestBonusType)
    {
        switch (chestBonusType)
        {
            case ChestBonusType.InfiniteEnergy:
                return BoosterType.Energy;
            case ChestBonusType.InfiniteKites:
                return BoosterType.Kites;
            case ChestBonusType.InfiniteLightning:
                return BoosterType.Lightning;
            case ChestBonusType.InfinitePlasmaBall:
                return BoosterType.PlasmaBall;
            default:
                throw new Exception("Cannot convert to normal booster!");
        }
    }
    
    public static bool IsTimedBoosterType(ChestBonusType type)
    {
        return type == ChestBonusType.InfinitePlasmaBall ||
               type == ChestBonusType.InfiniteEnergy ||
               type == ChestBonusType.InfiniteKites ||
               type == ChestBonusType.InfiniteLightning;
    }

    public static bool IsTimedBonusType(ChestBonusType type)
    {
        return type == ChestBonusType.InfiniteLives ||
               type == ChestBonusType.InfiniteEnergy ||
               type == ChestBonusType.InfiniteLightning ||
               type == ChestBonusType.InfiniteKites ||
               type == ChestBonusType.InfinitePlasmaBall ||
               type == ChestBonusType.ExtraLives1 ||
               type == ChestBonusType.ExtraLives2 ||
               type == ChestBonusType.ExtraLives6;
    }

    public static bool IsBuildYourIslandType(ChestBonusType type)
    {
        return type == ChestBonusType.BuildYourIslandTickets ||
               type == ChestBonusType.BuildYourIslandPearls ||
               type == ChestBonusType.BuildYourIslandTicketMania;
    }

    public static void ApplyResourcesForKB(GameProgress progress, int percents)
    {
        var city = progress.GetCurrentCity();
        var cityData = progress.GetCityData(city);
        
        var config = CityTools.GetConfigLight(city);
        int keyBuildingIndex = -1;
        for (int i = 0; i < config.KeyBuildingsCount; i++)
        {
            if (i >= cityData.KeyBuildings.Count || cityData.KeyBuildings[i] == false)
            {
                keyBuildingIndex = i;
                break;
            }
        }
        
        if (keyBuildingIndex != -1)
        {
            var keyBuilding = CityTools.GetConfig(city).KeyBuildings[keyBuildingIndex];

            cityData.ArtResources += (int)(keyBuilding.CostArt * percents / 100.0);
            cityData.TechResources += (int)(keyBuilding.CostTech * percents / 100.0);
            cityData.ScienceResources += (int)(keyBuilding.CostScience * percents / 100.0);
            progress.GemsResources += (int)(keyBuilding.CostGems * percents / 100.0);            
        }
    }
    
    public static void ApplyTimedBooster(GameProgress progress, ChestBonusType chestBonusType, int seconds)
    {
        if (!IsTimedBoosterType(chestBonusType))
        {
            return;
        }

        var type = ConvertFromTimedToNormalBooster(chestBonusType);

        var currentPreBoosters = progress.TimedPreLevelBoosters;

        var now = TimeServer.GetTime();

        UnlockRange currentRange;
        if (currentPreBoosters.TryGetValue(type, out currentRange))
        {
            if (currentRange.IsEffective(now))
            {
                currentPreBoosters[type] = new UnlockRange
                {
                    Begin = currentRange.Begin,
                    End = currentRange.End.AddSeconds(seconds)
                };
            }
            else
            {
                currentPreBoosters[type] = new UnlockRange
                {
                    Begin = now,
                    End = now.AddSeconds(seconds)
                };
            }
        }
        else
        {
            currentPreBoosters.Add(type, new UnlockRange
            {
                Begin = now,
                End = now.AddSeconds(seconds)
            });
        }


    }

    public static bool IsBoosterType(ChestBonusType type)
    {
        BoosterType boosterType;
        return TryGetBoosterType(type, out boosterType);
    }

    public static bool IsPowerUpType(ChestBonusType type)
    {
        PowerUpType powerUpType;
        return TryGetPowerUpType(type, out powerUpType);
    }

    public static bool IsResourceType(ChestBonusType type)
    {
        return type == ChestBonusType.Art ||
               type == ChestBonusType.Science ||
               type == ChestBonusType.Tech ||
               type == ChestBonusType.ResourcesForKB;
    }

    public bool HasVisualRepresentation()
    {
        switch (Type)
        {
            case ChestBonusType.InfiniteLives:
            case ChestBonusType.InfiniteEnergy:
            case ChestBonusType.InfiniteKites:
            case ChestBonusType.InfiniteLightning:
            case ChestBonusType.InfinitePlasmaBall:
            case ChestBonusType.ResourcesForKB:
                return false;
            
            case ChestBonusType.ExtraLives1:
            case ChestBonusType.ExtraLives2:
            case ChestBonusType.ExtraLives6:
                return The.EventManager.ExtraLives.First(e => e.BonusType == Type).IsEnabledAndAssetsAvailable();
            
            default:
                return true;
        }
    }

    #region Generated Code

    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    public ChestBonus DeepClone()
    {
        return (ChestBonus)this.MemberwiseClone();
    }

    [GeneratedCode("DeepCloneGenerator", "0.0.1")]
    object ICloneable.Clone()
    {
        return this.DeepClone();
    }

    #endregion

    #region IDeepEquals

    [GeneratedCode("DeepEqualsGenerator", "0.0.1")]
    public bool DeepEquals(ChestBonus other)
    {
        return other != null && EqualityComparer<ChestBonusType>.Default.Equals(this.Type, other.Type) && EqualityComparer<int>.Default.Equals(this.Amount, other.Amount) && EqualityComparer<string>.Default.Equals(this.StatueId, other.StatueId) && EqualityComparer<string>.Default.Equals(this.AreaId, other.AreaId) && EqualityComparer<string>.Default.Equals(this.UpgradeId, other.UpgradeId) && EqualityComparer<string>.Default.Equals(this.EffectId, other.EffectId) && EqualityComparer<string>.Default.Equals(this.SpotId, other.SpotId) && EqualityComparer<string>.Default.Equals(this.SkinId, other.SkinId) && EqualityComparer<string>.Default.Equals(this.AvatarElementId, other.AvatarElementId);
    }

    #endregion
}
