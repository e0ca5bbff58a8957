/*
 * Shows hints that send the player to a place where more resources can be found, and runs the
 * resource port, which is built through a goal, sends one resource type by boat to another city
 * and takes in shipments from other cities. The hint picks one of three presentations: one for the
 * ComicCon cities, one when hard is set, and a default. Each falls back to a replay-levels message
 * when no resource location is found. The boat state lives in cityData: SendResourcesToCurrentCity
 * writes the timestamp, destination, type and amount, the send button and InitResourcesPort read
 * them, and ReceiveResourcesFromOtherCities clears the timestamp. InitResourcesPort must set
 * portRoot before any of the port methods run.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
 public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler {
  /// <summary>
  /// Simple tip dialog that shows the given message as its title; the OK button closes it.
  /// </summary>
  public class ChestTipDialog : Dialog
  {
   public ChestTipDialog(string message) :
   base("Shell/ChestTip", "Show", Layer.Dialog, true, City.Sydney, false)
   {
    Root["BtnOk"].Clicked = Close;
    Root["Title"].Text = message;
   }
  }

  /// <summary>
  /// Collectible that starts in the constructed state when key building kbId is already built.
  /// Otherwise it waits for that building to be constructed and then introduces its character.
  /// </summary>
  protected abstract class AfterBuildingCollectible : ExtendedCollectible {
   /// <summary>
   /// Derives the level from the key building id as (kbId + 1) * 10, so kbId 2 gives level 30.
   /// </summary>
   public AfterBuildingCollectible(Map owner, int kbId, string rootName = null, string iconTexturePath = null, CollectibleMetadata metadata = null, int itemsCount = 10, bool initialTextWithIcon = false, Func<bool> shouldShow = null)
    : this(owner, kbId, (kbId + 1) * 10, rootName, iconTexturePath, metadata, itemsCount, initialTextWithIcon, shouldShow) {
   }

   public AfterBuildingCollectible(Map owner, int kbId, int level, string rootName = null, string iconTexturePath = null, CollectibleMetadata metadata = null, int itemsCount = 10, bool initialTextWithIcon = false, Func<bool> shouldShow = null)
    : base(owner, owner.cityData.IsKeyBuildingConstructed(kbId), level, rootName, iconTexturePath, metadata, itemsCount, initialTextWithIcon, shouldShow) {
    // The handler returns true only for the matching building while the collectible is still Idle.
    // Constructing any other building, or building this one in another status, leaves it untouched
    // and returns false.
    m.OnAfterKeyBuildingContructed += buildingId => {
      if (buildingId == kbId && status == Status.Idle) {
       IntroduceCharacter();
       return true;
      }
      return false;
     };
   }
  }

  /// <summary>
  /// Takes its key building id from the metadata's AppearsAfterKeyBuildingId and uses the default
  /// level formula.
  /// </summary>
  private class DefaultCollectible : AfterBuildingCollectible {
   public DefaultCollectible(Map owner, CollectibleMetadata metadata) : base(owner, metadata.AppearsAfterKeyBuildingId, metadata: metadata) {
    // Only a collectible created already in Reward status gets the animation blender on its "Char"
    // child, and it is skipped when that child is absent.
    if (status == Status.Reward) {
     var skin = Root.TryFind<Widget>("Char");
     if (skin != null) {
      Toolbox.AttachSimpleAnimationBlender(skin, 7);
     }
    }
   }
  }

  /// <summary>
  /// Returns a predicate that completes when the hint is gone, or a completed one at once if the
  /// map is closed or closing. Every path reports the hint to EconomyTracker and DataTracking,
  /// tagged with the location's tag and id, or with "replay_levels" when no location was found.
  /// </summary>
  Lime.WaitPredicate ShowGetAdditionalResourcesHint(Resources resources, ResourcesHintSource source, bool hard = false) {
   if (IsClosed || closing) {
    return TaskExtensions.CompletedPredicate;
   }
   // ComicCon branch: shows the tutorial scene directly, and for targets on the map it flies the
   // camera again after every orientation change.
   if (city == City.ComicCon || city == City.ComicCon2019_) {
    Action orientationChangeHandler = null;
    var info = new TutorialInfo();
    ResourceLocation location;
    if (TryGetResourceLocationHint(resources, out location)) {
     var message = location.UniqueLocationMessage;
     var target = location.CameraTarget;
     var resourceLocationTag = location.Tag;
     Func<Vector2> flyPositionOffset = () => Vector2.Zero;
     Func<Vector2> arrowOffset = () => Vector2.Zero;
     // Citizens and citizen gifts get the large circle, an extra camera offset of (400, -25) and
     // an arrow offset scaled by the target's world scale. A scale of 0.5 gives an arrow offset of
     // (22.5, -82.5).
     var isCitizen = resourceLocationTag == ResourceLocationTag.Citizen || resourceLocationTag == ResourceLocationTag.CitizenGift;
     if (isCitizen) {
      info.Accent = TutorialAccent.CircleLarge;
      flyPositionOffset = () => new Vector2(400, -25);
      arrowOffset = () => target.CalcTransformInSpaceOf(The.World).Scale * new Vector2(45, -165);
     } else {
      info.Accent = TutorialAccent.Circle;
     }
     // Only targets inside the map are flown to, at max scale, aimed at target + (-400, -120) +
     // fly offset. For a citizen that works out to target + (0, -145).
     if (target.ChildOf(map)) {
      orientationChangeHandler = () => ZoomAndFlyTo(target.CalcPositionInSpaceOf(map) + new Vector2(-400, -120) + flyPositionOffset(), MapScaleMax);
      orientationChangeHandler();
      // The handler is re-run on every orientation change and removed in ReleaseCallback, so it
      // lives no longer than the tutorial scene.
      The.Application.OrientationChanged += orientationChangeHandler;
      info.ReleaseCallback = scene => The.Application.OrientationChanged -= orientationChangeHandler;
      info.CalcHighlightRotationAngle = () => 0;
      if (isCitizen) {
       info.ForcePlacement = TutorialPlacement.Bottom;
      }
      info.CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World) + arrowOffset();
      info.CloseMode = TutorialCloseMode.TapAnywhere;
     } else {
      info.CalcTargetPoint = () => target.CalcCenterInSpaceOf(The.World) + arrowOffset();
      info.CloseMode = TutorialCloseMode.ClickThrough;
     }
     // The arrow is recalculated every frame because the camera may still be moving toward the
     // target.
     info.UpdateHighlightEveryFrame = true;
     info.Text = message;
     info.Highlight = TutorialHighlight.Arrow;
     info.CalcHighlightOffset = () => arrowOffset();
     EconomyTracker.ResourcesHint($"{resourceLocationTag} {location.Id}", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, location.DataForStatistics, city);
    } else {
     EconomyTracker.ResourcesHint("replay_levels", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, DataTracking.ResourceLocationInfo.ReplayLevels, city);
     info.Text = "[73] you can replay levels and gather more resources!";
     info.Accent = TutorialAccent.Fade;
    }
    return ShowTutorialScene(info, city).WaitForDisappear();
   } else if (hard) {
    var info = new TutorialInfo();
    ResourceLocation location;
    if (TryGetResourceLocationHint(resources, out location)) {
     var message = location.UniqueLocationMessage;
     var target = location.CameraTarget;
     var resourceLocation = location.LocationRoot;
     var resourceLocationTag = location.Tag;
     if (target.ChildOf(map)) {
      ZoomAndFlyTo(target.CalcPositionInSpaceOf(map) + new Vector2(-400, -120), MapScaleMax);
      // The LockInputWhileCameraIsFlying task runs alongside the flight that has just started.
      Root.Tasks.Add(LockInputWhileCameraIsFlying);
      info.CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World);
     } else {
      info.CalcTargetPoint = () => target.CalcCenterInSpaceOf(The.World);
     }
     info.CloseMode = TutorialCloseMode.ClickThrough;
     info.Text = message;
     info.Highlight = TutorialHighlight.Arrow;
     info.DimMode = TutorialBackgroundDim.Medium;
     info.Accent = TutorialAccent.Circle;
     info.UpdateHighlightEveryFrame = true;
     // Citizen and Card locations with a root get their input scope restricted and the camera view
     // target locked. ReleaseCallback undoes both when the tutorial scene is released.
     if (resourceLocationTag == ResourceLocationTag.Citizen || resourceLocationTag == ResourceLocationTag.Card) {
      if (resourceLocation != null) {
       resourceLocation.Input.RestrictScope();
       Camera.IsViewTargetLocked = true;
       info.ReleaseCallback = tutorialScene => {
        resourceLocation.Input.DerestrictScope();
        Camera.IsViewTargetLocked = false;
       };
      }
     }
     // Prefers a sibling node with id "HighlightTarget" and falls back to the camera target
     // itself.
     var highlightTarget = target.Parent.Nodes.FirstOrDefault(n => n.Id != null && n.Id == "HighlightTarget") as Widget ?? target;
     Lime.WaitPredicate taskPredicate;
     // The Halloween cities use the new highlight task. It is wrapped so that info's
     // ReleaseCallback still runs, because the new task is never given info.
     if (city == City.Halloween2018 || city == City.Halloween2021 || city == City.Halloween2024) {
      if (highlightTarget != null) {
       taskPredicate = Root.Tasks.Add(FindResourcesTutorialTaskNewWithRelease(highlightTarget, message, info)).WaitTask();
      } else {
       taskPredicate = Root.Tasks.Add(FindResourcesTutorialTask(info, city)).WaitTask();
      }
     } else {
      taskPredicate = Root.Tasks.Add(FindResourcesTutorialTask(info, city)).WaitTask();
     }
     EconomyTracker.ResourcesHint($"{resourceLocationTag} {location.Id}", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, location.DataForStatistics, city);
     return taskPredicate;
    } else {
     EconomyTracker.ResourcesHint("replay_levels", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, DataTracking.ResourceLocationInfo.ReplayLevels, city);
     info.Text = "[73] you can replay levels and gather more resources!";
     info.Highlight = TutorialHighlight.None;
     info.DimMode = TutorialBackgroundDim.Light;
     info.CloseMode = TutorialCloseMode.TapAnywhere;
     return ShowTutorialScene(info, city).WaitForDisappear();
    }
   } else {
    // Default branch: same camera flight and arrow, with a close mode chosen by location type.
    var info = new TutorialInfo();
    ResourceLocation location;
    if (TryGetResourceLocationHint(resources, out location)) {
     var message = location.UniqueLocationMessage;
     var target = location.CameraTarget;
     var resourceLocationTag = location.Tag;
     if (target.ChildOf(map)) {
      // Cities on legacy highlighting keep the (-400, -120) camera offset, and all others centre
      // the camera exactly on the target.
      var targetPoint = CityExtensions.UseLegacyHighlightForSO(City)
       ? target.CalcPositionInSpaceOf(map) + new Vector2(-400, -120)
       : target.CalcPositionInSpaceOf(map);
      ZoomAndFlyTo(targetPoint, MapScaleMax);
      Root.Tasks.Add(LockInputWhileCameraIsFlying);
      info.CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World);
     } else {
      info.CalcTargetPoint = () => target.CalcCenterInSpaceOf(The.World);
     }
     info.Text = message;
     info.Highlight = TutorialHighlight.Arrow;
     info.DimMode = TutorialBackgroundDim.Medium;
     info.Accent = TutorialAccent.Circle;
     // Trade center and TokyoGGF locations let taps pass through to the target, and every other
     // location closes on any tap.
     if (location.DataForStatistics.Type == DataTracking.ResourceLocationType.TradeCenter
      || location.DataForStatistics.Type == DataTracking.ResourceLocationType.TokyoGGF) {
      info.CloseMode = TutorialCloseMode.ClickThrough;
     } else {
      info.CloseMode = TutorialCloseMode.TapAnywhere;
     }
     var highlightTarget = target.Parent.TryFind<Widget>("HighlightTarget") ?? target;
     Lime.WaitPredicate taskPredicate;
     // For cities off legacy highlighting, the new task receives only the widget and the message,
     // so the info settings above are not passed to it.
     if (!city.UseLegacyHighlightForSO() && highlightTarget != null) {
      taskPredicate = Root.Tasks.Add(FindResourcesTutorialTaskNew(highlightTarget, message)).WaitTask();
     } else {
      taskPredicate = Root.Tasks.Add(FindResourcesTutorialTask(info, city)).WaitTask();
     }
     EconomyTracker.ResourcesHint($"{resourceLocationTag} {location.Id}", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, location.DataForStatistics, city);
     return taskPredicate;
    } else {
     EconomyTracker.ResourcesHint("replay_levels", source?.Id, resources, city, The.Progress);
     DataTracking.FireEventFindMoreResourcesHighlight(source, DataTracking.ResourceLocationInfo.ReplayLevels, city);
     info.Text = "[73] you can replay levels and gather more resources!";
     info.Highlight = TutorialHighlight.None;
     info.DimMode = TutorialBackgroundDim.Light;
     info.CloseMode = TutorialCloseMode.TapAnywhere;
     return ShowTutorialScene(info, city).WaitForDisappear();
    }
   }
  }

  /// <summary>
  /// The finally block runs info's ReleaseCallback with a null scene whether the inner task
  /// completes or the enumerator is disposed early. This puts back the input scope and camera lock
  /// set up in the hard branch.
  /// </summary>
  private IEnumerator<object> FindResourcesTutorialTaskNewWithRelease(Widget target, string message, TutorialInfo info) {
   try {
    yield return FindResourcesTutorialTaskNew(target, message);
   } finally {
    info.ReleaseCallback?.Invoke(null);
   }
  }

  /// <summary>
  /// Looks for "CameraTarget" first and then "CitizenTutorialArrowTarget", and returns null if
  /// neither exists.
  /// </summary>
  Widget TryFindCameraTarget(Widget scene) {
   return scene.TryFind<Widget>("CameraTarget") ?? scene.TryFind<Widget>("CitizenTutorialArrowTarget");
  }

  /// <summary>
  /// Without a "ResourcesPort" widget the method returns early and portRoot stays unset. In the new
  /// Sydney with passports suppressed the port is hidden the same way.
  /// </summary>
  void InitResourcesPort() {
   Widget port;
   if (!map.TryFind<Widget>("ResourcesPort", out port)) {
    return;
   }
   if (CityExtensions.IsSydneyNew(city) && The.Progress.ShouldSuppressPassports()) {
    port.Visible = false;
    return;
   }
   portRoot = port;
   // The lock icon is removed whether or not the port is built yet.
   portRoot["LockedIco"].Unlink();
   // An unbuilt port gets a "BuildPort" goal, and its button opens the build dialog. Lives and the
   // resource add buttons are refreshed on every callback, but the flag is set, saved and the
   // building created only when built is true.
   if (!cityData.ResourcePortConstructed) {
    var buildPortGoal = goals.CreateGoal(Goal.Priorities.Default, "BuildPort");
    buildPortGoal.Clicked = () => ZoomAndFlyToFromGoal(portRoot["ResourcesPortButton"]);
    portRoot["ResourcesPortButton"].HitTestMethod = HitTestMethod.BoundingRect;
    portRoot["ResourcesPortButton"].DraggableClicked(() => {
     ChildDialog = new BuildResCargo(city,
            built => {
                livesComponent.LivesChanged();
                if (built) {
                  cityData.ResourcePortConstructed = true;
                  SaveViewPosAndApplicationData();
                  RefreshPassportGoals();
                  passportComponent.RefreshPassportIcon();
                  passportComponent.RefreshRewardsCount();
                  RefreshMoneyAndResources(false, RefreshFlags.Gold);
                  CreateResourcesPortBuilding(true);
                  goals.RemoveGoal(buildPortGoal);
                }
                HUD.ShowResAddButtons(GetResBar());
            });
    });
   } else {
    CreateResourcesPortBuilding(false);
   }
   // A set timestamp means a boat is still away, so the tanker stays hidden until that shipment is
   // received.
   if (!cityData.BoatSentTimeStamp.HasValue) {
    portRoot["Tanker"].RunAnimation("Shown");
   } else {
    portRoot["Tanker"].RunAnimation("None");
   }
  }

  /// <summary>
  /// Swaps the build plate for a clone of the port building, using NightPort in New York and
  /// ResourcesPort elsewhere. The clone takes the plate's position, is inserted before it and so
  /// keeps its place in draw order, and then the plate and the build button are removed.
  /// </summary>
  void CreateResourcesPortBuilding(bool withBuildingAnimation) {
   var buildingName = city == City.NewYork ? "NightPort" : "ResourcesPort";
   var buildPlate = portRoot["BuildPlate"];
   var portBuilding = cityStuff[buildingName].Clone<Widget>();
   portBuilding.Visible = true;
   portBuilding.Position = buildPlate.Position;
   portBuilding.InsertBefore(buildPlate);
   buildPlate.Unlink();
   portRoot["ResourcesPortButton"].Unlink();
   // "Build" plays the construction animation right after building, and "Builded" shows a port
   // that was already built on load.
   portBuilding.RunAnimation(withBuildingAnimation ? "Build" : "Builded");
   portRoot["BtnSendResources"].DraggableClicked(SendResourcesToCurrentCityButtonClick);
  }

  /// <summary>
  /// While a boat is away to a defined destination, the player is offered either a waiting alert or
  /// a skip. If the travel time has already passed, the boat counts as arrived but not yet
  /// received, so only the alert is shown.
  /// </summary>
  void SendResourcesToCurrentCityButtonClick() {
   if (cityData.BoatSentTimeStamp.HasValue && CityTools.IsDefined(cityData.BoatSentDestination)) {
    var destination = (City)cityData.BoatSentDestination;
    if ((TimeServer.GetTime() - cityData.BoatSentTimeStamp.Value).TotalSeconds >= city.GetBoatTravelTimeTo(destination)) {
     ChildDialog = new AlertDialog(CityExtensions.BoatWaitingMessage(destination), Layer.Alert);
     return;
    }
    var skip = new SkipBoat(city, city, () => {
     // The skip callback checks the elapsed time again, since the boat may have arrived while the
     // dialog was open. It then backdates the timestamp to travel time + 10 seconds ago, so a 3600
     // s trip gives now − 3610 s.
     if ((TimeServer.GetTime() - cityData.BoatSentTimeStamp.Value).TotalSeconds < city.GetBoatTravelTimeTo(destination)) {
      cityData.BoatSentTimeStamp = TimeServer.GetTime() - new TimeSpan(0, 0, city.GetBoatTravelTimeTo(destination) + 10);
      SaveViewPosAndApplicationData();
      RefreshMoneyAndResources(false, RefreshFlags.Gold);
     }
    });
    skip.GoldBarProvider = () => GetGoldBar();
    return;
   }
   // Valid destinations are cities in the flow that are unlocked in progress and, apart from the
   // current city, not completed.
   var availableCities = Toolbox.EnumerateAvailableCitiesInFlow().Where(c => CityExtensions.IsUnlockedInProgress(c, The.Progress)).ToList();
   var unfinishedCities = availableCities.Where(c => !CityTools.IsCompleted(c) && c != city).ToList();
   string message = null;
   // With no unfinished city, the scan finds the current city's index i and then the first j ≥ i
   // whose next city is not completed. With flow [A, B, C, D], current B, C completed and D not, j
   // reaches 2 and the message names C.
   if (!unfinishedCities.Any()) {
    var boatCities = Toolbox.EnumerateAvailableCitiesInFlow().ToList();
    var boatDestination = -1;
    for (var i = 0; i < boatCities.Count; i++) {
     if (boatCities[i] != city) {
      continue;
     }
     for (var j = i; j < boatCities.Count - 1; j++) {
      if (!CityTools.IsCompleted(boatCities[j + 1])) {
       boatDestination = j;
       break;
      }
     }
    }
    message = boatDestination != -1
     ? CityExtensions.CityIsNotFinishedBoatMessage(boatCities[boatDestination])
     : CityExtensions.CantSendToUnavailableTownMessage(Toolbox.Last(boatCities));
   }
   // With fewer than two unlocked cities, this message replaces any message set above.
   if (availableCities.Count < 2) {
    // The boat is available while no second unlocked city exists yet.
    message = "[4241]The boat is built! You'll need to unlock other city before you can start shipping your resources!";
   }
   // Any message blocks sending and shows an alert, and only when no message is set does the send
   // dialog open.
   if (!string.IsNullOrWhiteSpace(message)) {
    ChildDialog = new AlertDialog(message, Layer.Alert);
    return;
   }
   ChildDialog = new ResCargoSend(city, SendResourcesToCurrentCity, () => RefreshMoneyAndResources(false, RefreshFlags.Gold));
   // The resource add buttons are hidden on whichever bar the city uses and shown again when the
   // dialog closes.
   var hud = Root[CityExtensions.UsingSmallResourceBar(city) ? "ResBarSmall" : "ResBar"];
   HUD.HideResAddButtons(hud);
   ChildDialog.Closed += () => HUD.ShowResAddButtons(hud);
   ChildDialog.GoldBarProvider = () => GetGoldBar();
  }

  void PlaySoundForSendResources() {
   // Picks one of three cheering voice lines at random.
   var messages = new[] {"GirlCheering/NowYouReInIt", "GirlCheering/RowRowRow", "GirlCheering/YouCanBankOnYourBoat"};
   The.SoundManager.PlayVoice(Mathf.RandomOf(messages), false, 2.0F);
  }

  /// <summary>
  /// Send callback: does nothing when the map is closed or closing or a boat is already away. It
  /// sends min(stock, capacity), so 750 tech with capacity 500 sends 500 and leaves 250. Nothing is
  /// sent when stock is zero or below or the resource type is none of the three.
  /// </summary>
  void SendResourcesToCurrentCity(ResourceBuildingType resource, City destination, int time) {
   if (IsClosed || closing || cityData.BoatSentTimeStamp.HasValue) {
    return;
   }
   var boatCapacity = GetBoatCapacity();
   int amount;
   if (resource == ResourceBuildingType.Industrial) {
    amount = Math.Min(cityData.TechResources, boatCapacity);
    if (amount <= 0) {
     return;
    }
    cityData.TechResources -= amount;
    portRoot["TankerResource"].RunAnimation("Tech");
   } else if (resource == ResourceBuildingType.Science) {
    amount = Math.Min(cityData.ScienceResources, boatCapacity);
    if (amount <= 0) {
     return;
    }
    cityData.ScienceResources -= amount;
    portRoot["TankerResource"].RunAnimation("Science");
   } else if (resource == ResourceBuildingType.Art) {
    amount = Math.Min(cityData.ArtResources, boatCapacity);
    if (amount <= 0) {
     return;
    }
    cityData.ArtResources -= amount;
    portRoot["TankerResource"].RunAnimation("Art");
   } else {
    return;
   }
   // Both trackers receive the amount only in the slot of the resource sent, and the other slots
   // are zero.
   DataTracking.FireEventSpendSoft(0, resource == ResourceBuildingType.Art ? amount : 0, resource == ResourceBuildingType.Industrial ? amount : 0,
    resource == ResourceBuildingType.Science ? amount : 0, "port", city);
   EconomyTracker.NewEvent("port_send_resources", EconomyTracker.EconomyEventType.CustomEvent,
    new Resources {
     Art = resource == ResourceBuildingType.Art ? amount : 0,
     Tech = resource == ResourceBuildingType.Industrial ? amount : 0,
     Science = resource == ResourceBuildingType.Science ? amount : 0
    }, city, The.Progress);
   PlaySoundForSendResources();
   // The boat state is written and saved before the tanker leaves. Resetting BoatArrivalHandled
   // lets the arrival be handled again for this trip.
   cityData.BoatSentTimeStamp = TimeServer.GetTime();
   cityData.BoatSentDestination = (int)destination;
   cityData.BoatSentResourceType = resource;
   cityData.BoatSentResourceAmount = amount;
   cityData.BoatArrivalHandled = false;
   SaveViewPosAndApplicationData();
   portRoot["Tanker"].RunAnimation("Go");
   RefreshMoneyAndResources(false, RefreshFlags.Resources);
  }

  /// <summary>
  /// Level 0 or an empty or missing upgrade table gives the initial capacity. Otherwise the table
  /// is indexed at level − 1, capped at its last entry, so [600, 800, 1000] gives 800 at level 2
  /// and 1000 at level 5.
  /// </summary>
  int GetBoatCapacity() {
   var maxUpgrade = The.Config.ResCargoUpgradeCapacities?.Length ?? 0;
   var cityResPortLevel = CityExtensions.Data(city, The.Progress).ResourcePortLevel;
   if ((cityResPortLevel == 0) || (maxUpgrade == 0)) {
    return The.Config.ResCargoInitialCapacity;
   }
   if (cityResPortLevel <= maxUpgrade) {
    return The.Config.ResCargoUpgradeCapacities[cityResPortLevel - 1];
   } else {
    return The.Config.ResCargoUpgradeCapacities[maxUpgrade - 1];
   }
  }

  /// <summary>
  /// For each source city it drops icons, clears the timestamp so that city's boat is free, and
  /// adds the amount to the total for its type.
  /// </summary>
  void ReceiveResourcesFromOtherCities(IEnumerable<City> sourceCities) {
   var ports = portRoot["DropContainer"];
   var resources = new HashSet<ResourceBuildingType>();
   int received_art = 0, received_science = 0, received_tech = 0;
   foreach (var c in sourceCities) {
    var data = The.Progress.GetCityData(c);
    // Icon count is amount / 200, clamped to 1..30 for the first shipment of a type and 1..5 for
    // later shipments of the same type. Two 3000-art shipments give 15 and then 5 icons.
    var flyResCount = (data.BoatSentResourceAmount / 200).Clamp(1, resources.Contains(data.BoatSentResourceType) ? 5 : 30);

    DropResources(ports, data.BoatSentResourceAmount, flyResCount, ResBuildingTypeToFlyResType(data.BoatSentResourceType));
    resources.Add(data.BoatSentResourceType);

    data.BoatSentTimeStamp = null;
    switch (data.BoatSentResourceType) {
     case ResourceBuildingType.Art:
      received_art += data.BoatSentResourceAmount;
      break;
     case ResourceBuildingType.Industrial:
      received_tech += data.BoatSentResourceAmount;
      break;
     case ResourceBuildingType.Science:
      received_science += data.BoatSentResourceAmount;
      break;
    }
   }
   // Saving, sync and the camera flight happen only if at least one shipment was handled. The
   // tracking events below are sent even when there was none, with all totals zero.
   if (resources.Count > 0) {
    The.ApplicationData.Save();
    The.SocialManager.TrySync();
    ZoomAndFlyTo(ports, -1);
   }
   DataTracking.FireEventCollectSoft(received_art, received_tech, received_science, 0, "port", city);
   EconomyTracker.NewEvent("port_receive_resources", EconomyTracker.EconomyEventType.CustomEvent,
    new Resources {Art = received_art, Tech = received_tech, Science = received_science}, city, The.Progress);
  }

  System.Collections.Generic.IEnumerator<object> ShowClaimRewardsBadgesTask() {
   // Waits the configured delay and then shows the claim-rewards badges.
   yield return The.Config.DelayBeforeShowingSidePanelInRewardDialog;
   yield return levelTrackerPayload.ClaimRewardsDialog.ShowBadges();
  }

  void SaveAndRefreshGold() {
   SaveViewPosAndApplicationData();
   RefreshMoneyAndResources(false, RefreshFlags.Gold);
  }

  void SetChildDialog(Dialog d) {
   ChildDialog = d;
  }

  void MarkLiveOpsLiteBegan() {
   liveOpsLiteBegan = true;
  }

  void PlayGreetingsVoice() {
   playingVO = PlayGreetings();
  }

  void OpenStorePage(ShopPages page, Action<ShopBuilder> opened) {
   OpenStore(page, opened);
  }

  /// <summary>
  /// Returns the position of the current bullet button, or zero when there is none.
  /// </summary>
  Vector2 GetCurrentBulletPosition() {
   var pos = Vector2.Zero;
   var btn = CurrentBulletButton;
   if (btn != null)
    pos = btn.Position;
   return pos;
  }

  /// <summary>
  /// Opens the passport when available. Otherwise it shows the first matching alert: passports
  /// suppressed, passport bundle still downloading, or not available.
  /// </summary>
  void OnPassportButtonClicked() {
   if (Toolbox.IsPassportAvailable()) {
    OpenPassport(new Match.Passport.AutoPageSelectionStrategy(city, GetPageSelectionStrategy()));
   } else if (The.Progress.ShouldSuppressPassports()) {
    new AlertDialog("[11233]Reach level 26 to unlock your passport!", Layer.Alert);
   } else if (DLCBundles.Passport != null && DLCBundles.Passport.Downloading) {
    new AlertDialog("[24846]Your passport is being downloaded. Try to open it a few seconds later.", Layer.Alert);
   } else {
    new AlertDialog("[19913]Passport is not available yet", Layer.Alert);
   }
  }

  System.Collections.Generic.IEnumerator<object> ShowQuestWheelAdvertisementTask() {
   var res = new TaskResult<Advertisement.AdvertisementPendingResult>();
   yield return The.AdvertisementManager.ShowAdvertisementTask(res, Advertisement.AdvertisementLocation.QuestWheel, false, new DataTracking.LocationStats(city));
   // Only a rewarded ad closes the goals panel and opens the free wheel. The Sydney reward table
   // is chosen by the player's current city in progress, not by this map's city.
   if (res.Value.Rewarded) {
    goals.Opened = false;
    var wheel = new WheelOfFortuneFree(
     The.Progress.GetCurrentCity() == City.Sydney
      ? The.Config.RewardedVideoQuestWheelRewardsAndWeightsForSydney
      : The.Config.RewardedVideoQuestWheelRewardsAndWeights,
     CollectFreeWheelReward);
    wheel.Root["PromoTitleGroup"].Visible = false;
    wheel.Root["WinSmallGroup/Title"].Text = "[16500]Thank you for watching video".Localize();
   }
  }

  /// <summary>
  /// Every reward is tracked, but only resources and green gems are animated, and only while the
  /// map is open and is the player's current city. A reward for another city shows a tip instead.
  /// </summary>
  void CollectFreeWheelReward(ChestBonus reward) {
   DataTracking.FireEventCollectChestBonus(reward, "rewarded_video_questwheel", city);
   if (!reward.IsResource && reward.Type != ChestBonusType.GreenGems) {
    return;
   }
   if (IsClosed || closing) {
    return;
   }
   var currentCity = The.Progress.GetCurrentCity();
   if (currentCity != city) {
    PopupTip.Show(CityExtensions.GetResourcesAlertMessage(currentCity));
    return;
   }
   SetupGenericGoldContainer(CurrentBulletButton, new Vector2(0, -50));
   FlyResourceType? flyResourceType = null;
   switch (reward.Type) {
    case ChestBonusType.Tech: flyResourceType = FlyResourceType.Tech; break;
    case ChestBonusType.Science: flyResourceType = FlyResourceType.Science; break;
    case ChestBonusType.Art: flyResourceType = FlyResourceType.Art; break;
    case ChestBonusType.GreenGems: flyResourceType = FlyResourceType.GreenGem; break;
   }
   if (reward.Amount > 0 && flyResourceType.HasValue) {
    // Icon count is amount / 10 clamped to 1..20, so 150 gives 15 and 5 gives 1.
    DropResourcesHelper(genericGoldContainer, (reward.Amount / 10).Clamp(1, 20), flyResourceType.Value);
   }
  }

  /// <summary>
  /// Closes this map before creating the global map and waits for it to load before setting its
  /// placement.
  /// </summary>
  private IEnumerator<object> ExitToGlobalMapTask() {
   OnExitedByMenu();
   Close();
   var gm = GlobalMap.Create(false, true);
   yield return gm.WaitTillLoaded();
   gm.placementKind = placementForNextGlobeEnter;
   if (!gm.TrySelectAnyPromoCity()) {
    // If no promo city was selected, the map selects this city's pin when the city uses pins, is
    // available and is not an event city that is still locked. Otherwise it falls back to the
    // current city. Completed reskinnable cities get no selection.
    var selectPin = !CityExtensions.NotUsingPin(city) && CityExtensions.IsAvailable(city) && (!CityExtensions.IsEventCity(city) || CityTools.IsUnlockedByPromo(city));
    if (!city.IsReskinnableCity() ||  !Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).IsCompleted()) {
     gm.SelectCity(selectPin ? gm.GetCityInfo(city) : gm.GetCurrentCityInfo());
    }
   }
   gm.FadeIn();
  }

  /// <summary>
  /// Waits for any camera flight to finish, then closes the goals panel if the widget's global
  /// centre lies inside the panel or its toggle button.
  /// </summary>
  private IEnumerator<object> CloseGoalsIfCoveringTask(Widget widget) {
   while (IsCameraFlyingToViewTarget) {
    yield return null;
   }
   if (goals == null || !goals.Opened) {
    yield break;
   }
   var goalsRect = goals.Content.CalcAABBInSpaceOf(The.World);
   var goalsOpenRect = goals.SlideCtl.ToggleButton.CalcAABBInSpaceOf(The.World);
   if (goalsRect.Contains(widget.GlobalCenter) || goalsOpenRect.Contains(widget.GlobalCenter)) {
    goals.SlideCtl.Close();
   }
  }
 }
}
