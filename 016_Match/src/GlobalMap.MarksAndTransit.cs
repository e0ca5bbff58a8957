/*
 * Animates the globe camera between city pins, sets up the map's chest, daily-event and promo
 * marks, plays the transition from one city to the next in the chain, and builds the boat cargo
 * list. Camera and transition coroutines share the lock flags (manualRotationLocked,
 * pinchZoomLocked, pinsLocked, disableBackButtonHandling) with the rest of the class. PreTransit
 * locks input and snaps the camera to the departing city, and TransitionTask releases those locks,
 * so PreTransit is expected to run before Transit. The looping tasks run until the closing flag is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match {
public partial class GlobalMap : Dialog, Tournament.IMapInternalsForTournament
{
    /// <summary>
    /// Coroutine that moves the camera from the initial to the target yaw/pitch. Progress runs from
    /// 0 to 1 at Task.Current.Delta * speed per frame. Rotation and pinch zoom stay locked until
    /// the camera arrives, and then the look target and current look task are cleared.
    /// </summary>
    private IEnumerator<object> CameraRotationTask(
        float initYaw, float initPitch,
        float targetYaw, float targetPitch, float speed, bool autoZoom, bool backward)
    {
        manualRotationLocked = true;
        pinchZoomLocked = true;
        // Rewrites targetYaw in place so the interpolation wraps across the 2π seam, either the
        // short way or, when backward, the long way round.
        var distance = AngleDifference(initYaw, initPitch, ref targetYaw, ref targetPitch, !backward);
        // With speed 0, a default is derived so the move takes distance/(π/2) seconds, capped at 1
        // s. For example, distance π/4 gives speed 2 and 0.5 s, and any distance of π/2 or more
        // gives speed 1 and 1 s.
        if (speed == 0)
            speed = 1f / Mathf.Clamp(distance, 0, Mathf.HalfPi) * Mathf.HalfPi;
        var initScale = this.scale;
        var outScale = Mathf.Clamp(initScale - 0.2f, MinScale, MaxScale);
        var scale = initScale;
        float yaw = initYaw, pitch = initPitch;
        for (float progress = 0; ; ) {
            // Sine ease-out: p rises quickly at first and flattens near 1, so the camera slows as
            // it approaches the target.
            var p = Mathf.Sin(progress * Mathf.HalfPi);
            yaw = Mathf.Lerp(p, initYaw, targetYaw);
            pitch = Mathf.Lerp(p, initPitch, targetPitch);
            RotateCamera(yaw, pitch);
            // The zoom dip applies only to moves of at least π/4. The scale offset eases up during
            // the first quarter of progress, holds through the middle half, and eases back to zero
            // in the last quarter.
            if (autoZoom != false && distance >= Mathf.HalfPi/2) {
                if (progress <= 0.25f) {
                    var rp = Mathf.Clamp(progress * 4, 0, 1);
                    // With initScale 1.0 and outScale 0.8, progress 0.125 gives rp 0.5 and an
                    // offset of sin(π/4)·0.2 ≈ 0.141, so the scale is about 0.859.
                    scale = Mathf.Sin(Mathf.HalfPi * rp) * (initScale - outScale);
                }
                if (progress >= 0.75f) {
                    var rp = Mathf.Clamp((progress - 0.75f) * 4, 0, 1);
                    // sin(π/2 + π/2·rp) falls from 1 to 0, so the scale returns to initScale as
                    // progress reaches 1.
                    scale = Mathf.Sin(Mathf.HalfPi + Mathf.HalfPi * rp) * (initScale - outScale);
                }
                SetScale(initScale - scale, false);

            }
            const float epsilon = 0.001f;
            // The loop ends on closeness to the target rather than on progress. Once progress is
            // clamped to 1, p is exactly 1, so the check succeeds on the frame after progress
            // reaches 1. A zero-distance move ends here on the first pass.
            if (Mathf.Abs(yaw - targetYaw) < epsilon && Mathf.Abs(pitch - targetPitch) < epsilon) {
                break;
            }
            progress = Mathf.Clamp(progress + Task.Current.Delta * speed, 0, 1);
            yield return null;
        }
        lookTarget = null;
        currentLookTask = null;
        manualRotationLocked = false;
        pinchZoomLocked = false;
    }

    /// <summary>
    /// Distance between two cities' pins, using the tuples' first item as yaw and the second as
    /// pitch.
    /// </summary>
    private float AngleDifference(CityInfo city0, CityInfo city1)
    {
        var pin0 = city0.GetPinPosition();
        var pin1 = city1.GetPinPosition();
        return AngleDifference(pin0.Item1, pin0.Item2, pin1.Item1, pin1.Item2);
    }

    /// <summary>
    /// Yaw-only distance that accounts for wraparound, assuming the two angles are within one turn
    /// of each other. For example, yaw0 0.1 and yaw1 6.0 satisfy the second test (2π−6.0+0.1 ≈
    /// 0.383 &lt; 5.9), so yaw1 becomes ≈ −0.283 and the result is ≈ 0.383.
    /// </summary>
    private float AngleDifference(float yaw0, float yaw1)
    {
        if (Mathf.DoublePi - yaw0 + yaw1 < yaw0 - yaw1) {
            yaw1 += Mathf.DoublePi;
        } else if (Mathf.DoublePi - yaw1 + yaw0 < yaw1 - yaw0) {
            yaw1 -= Mathf.DoublePi;
        }
        return Mathf.Abs(yaw1 - yaw0);
    }

    /// <summary>
    /// Applies the same single wrap to yaw1. When shortest is false, it then moves yaw1 a full turn
    /// to the other side so the path goes the long way. The result is the length of the (yaw,
    /// pitch) difference vector. The caller's yaw1 is modified through ref.
    /// </summary>
    private float AngleDifference(float yaw0, float pitch0, ref float yaw1, ref float pitch1, bool shortest = true)
    {
        if (Mathf.DoublePi - yaw0 + yaw1 < yaw0 - yaw1) {
            yaw1 = yaw1 + Mathf.DoublePi;
        } else if (Mathf.DoublePi - yaw1 + yaw0 < yaw1 - yaw0) {
            yaw1 = yaw1 - Mathf.DoublePi;
        }
        if (!shortest) {
            if (yaw1 > yaw0) {
                yaw1 = yaw1 - Mathf.DoublePi;
            } else {
                yaw1 = yaw1 + Mathf.DoublePi;
            }
        }
        return Mathf.Abs(new Vector2(yaw1, pitch1) - new Vector2(yaw0, pitch0));
    }

    /// <summary>
    /// By-value overload for callers that need only the distance; the adjusted yaw is discarded.
    /// </summary>
    private float AngleDifference(float yaw0, float pitch0, float yaw1, float pitch1, bool shortest = true)
    {
        return AngleDifference(yaw0, pitch0, ref yaw1, ref pitch1, shortest);
    }

    private void SetupTreasureMark()
    {
        // Progress is refreshed before ChestData is read, so the status used below is current.
        The.Progress.UpdateChest();

        var chestMark = Root["Chest"];
        var chestData = The.Progress.ChestData;

        var chestVisible = chestData.Status != ChestStatus.Done;
        chestMark.RunAnimation(chestVisible ? "Shown" : "Hidden");

        // The button and icon are wired only when the chest's city is in the chain. A Ready chest
        // shows the "Gold" icon; any other status shows its own appearance id.
        if (chestVisible && cityInfoChain.Contains(chestData.City)) {
            var chestCityInfo = cityInfoChain[chestData.City];

            chestMark["BtnChest"].Clicked = () => {
                SelectCityOrFlash(chestCityInfo);
                The.SoundManager.PlaySound("ButtonClick");
            };
            chestMark["Ico"].RunAnimation(chestData.Status == ChestStatus.Ready ?
                "Gold" : chestData.GetAppearanceId());
        }
    }

    private void SetupDailyEventMark()
    {
        // The group starts hidden; UpdateDailyEventTimerTask shows it once a city with an active
        // event is found.
        Root["DailyEventGroup"].RunAnimation("Hidden");
        Root.Tasks.Add(RefreshDailyEventTask());
        Root.Tasks.Add(UpdateDailyEventTimerTask());
    }
    private void SetupPromoEverest()
    {
        // First Everest city in chain order, or null, which hides the group.
        CityInfo cityInfo = cityInfoChain.Where(IsCityInfoEverest).FirstOrDefault(); ;
        SetupPromoEventBase(Root["Everest"], cityInfo);
    }
    private void SetupPromoReef()
    {
        CityInfo cityInfo = cityInfoChain.Where(IsCityInfoReef).FirstOrDefault();
        SetupPromoEventBase(Root["BigBarrierReef"], cityInfo);
    }
    private void SetupPromoEvent()
    {
        // Skips Everest, reef and mutable cities; Everest and reef have their own groups set up by
        // the two methods above.
        indicatedPromoEventCity = GetPromoCity(true, true, true);
        SetupPromoEventBase(Root["CityEvent"], indicatedPromoEventCity);
    }

    private void SetupPromoEventBase(Widget group, CityInfo cityInfo)
    {
        // Hidden when there is no city, or when the city is a challenge that is already finished.
        group.Visible = cityInfo != null && (!IsCityInfoChallenge(cityInfo) || !CityTools.IsChallengeFinished(cityInfo.City));
        if (cityInfo != null) {
            ((IText)group["CityEventTitle"]).OverflowMode = TextOverflowMode.Minify;
            Widget eventIco = group["CityEventIco"];
            var promo = cityInfo.City.PromoUnlock().Event;
            var passportEvent = cityInfo.City != City.Cancun ||
                DLCBundles.Passport.Installed;
            // BigBarrierReef2 uses the "BigBarrierReef" icon animation; other cities use their
            // OriginalId.
            var cityName = cityInfo.City == City.BigBarrierReef2 ? "BigBarrierReef" : cityInfo.OriginalId;
            // && binds tighter than ||. If the passport check fails (Cancun without the Passport
            // bundle), the icon is always "Universal". Otherwise the promo animation is tried
            // first, then the city-name animation, and "Universal" is used only if both fail.
            if (!passportEvent || (string.IsNullOrEmpty(promo) || !eventIco.TryRunAnimation(promo)) &&
                !eventIco.TryRunAnimation(cityName)) {
                eventIco.RunAnimation("Universal");
            }
            group["CityEventTitle"].Text = cityInfo.GetLocalizedName(false);

            group["BtnCityEvent"].Clicked = () => {
                SelectCityOrFlash(cityInfo);
            };
        }
    }

    /// <summary>
    /// Returns the first city in chain order that passes the skip filters and is unlocked by promo,
    /// or null. comingSoonCityInfo is always skipped.
    /// </summary>
    private CityInfo GetPromoCity(bool skipEverest = false, bool skipReef = false,
       bool skipMutableCity = false)
    {
        foreach (CityInfo cityInfo in cityInfoChain) {
            if (cityInfo == comingSoonCityInfo) {
                continue;
            }
            if (skipEverest && cityInfo.City.IsEverest()) {
                continue;
            }
            if (skipReef && cityInfo.City.IsReef()) {
                continue;
            }
            if (skipMutableCity && cityInfo.IsMutable()) {
                continue;
            }
            if (IsUnlockedByPromo(cityInfo)) {
                return cityInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Refreshes daily events every 60 seconds (a yielded float is a wait in seconds) and saves
    /// only when the refresh reports a change.
    /// </summary>
    private IEnumerator<object> RefreshDailyEventTask()
    {
        while (!closing) {
            if (The.Progress.RefreshDailyEvents()) {
                The.ApplicationData.Save();
            }
            yield return 60f;
        }
    }

    /// <summary>
    /// Runs each frame. It searches for a city with an active daily event, and when one is found it
    /// shows the mark and updates its countdown every frame until the event ends. It then refreshes
    /// the city's slot events, hides the mark, clears the click handler and resumes searching. Only
    /// one city is tracked at a time.
    /// </summary>
    private IEnumerator<object> UpdateDailyEventTimerTask()
    {
        while (!closing) {
            yield return null;

            var cityInfo = TryFindCityWithDailyEvent();
            if (cityInfo == null) {
                continue;
            }

            var dailyEventMark = Root["DailyEventGroup"];

            dailyEventMark["BtnDailyEvent"].Clicked = () => {
                SelectCityOrFlash(cityInfo);
                The.SoundManager.PlaySound("ButtonClick");
            };

            dailyEventMark.RunAnimation("Show");
            SetupCitySlotEvents(cityInfo);

            while (CityHasDailyEvent(cityInfo.City)) {
                var dailyEvent = The.Progress.GetCityData(cityInfo.City).DailyEvent;
                dailyEventMark["TimeLeft"].Text = dailyEvent.GetExpirationCountdownString();
                dailyEventMark["IsGoldFever"].Visible = dailyEvent.IsGoldFever;

                // Once the countdown reaches zero, a refresh is forced so the event's state
                // changes and the inner loop can end.
                if (dailyEvent.GetSecondsRemaining() <= 0) {
                    if (The.Progress.RefreshDailyEvents()) {
                        The.ApplicationData.Save();
                    }
                }

                yield return null;
            }
            SetupCitySlotEvents(cityInfo);
            // If that city's popup is open, its play group is refreshed as well, so it stops
            // showing the ended event.
            if (cityInfoPopupShown && GetSelectedCity() == cityInfo) {
                SetupCitySlotEvents(cityInfo, Root["CityPlayGroup"]);
            }
            dailyEventMark.RunAnimation("Hide");
            dailyEventMark["BtnDailyEvent"].Clicked = null;

        }
    }

    private void SelectCityOrFlash(City city)
    {
        // Cities missing from the chain and dummy entries are ignored.
        if (cityInfoChain.Contains(city)) {
            var cityInfo = cityInfoChain[city];
            if (!(cityInfo is DummyCityInfo)) {
                SelectCityOrFlash(cityInfo);
            }
        }
    }

    private void SelectCityOrFlash(CityInfo cityInfo)
    {
        // If the popup already shows this city centered, the "AlreadySelectedFX" animation plays
        // instead of reselecting. It is started only when stopped, so repeated taps don't restart
        // it.
        if (cityInfoPopupShown && selectedCityCentered
            && GetCitySlotData(selectedCitySlot).CityInfo == cityInfo) {
            var fx = Root["CityPlayGroup"]["AlreadySelectedFX"];
            if (fx.IsStopped) {
                fx.RunAnimation("Start");
            }
        }
        else {
            // Selects the city without centering its pin.
            SelectCity(cityInfo, centerPin: false);
        }
    }

    /// <summary>
    /// Returns the first available city in chain order that has an active daily event, or null.
    /// </summary>
    private CityInfo TryFindCityWithDailyEvent()
    {
        foreach (var city in EnumerateAvailableCitiesFromChain()) {
            if (CityHasDailyEvent(city)) {
                return cityInfoChain[city];
            }
        }
        return null;
    }

    private bool CityHasDailyEvent(City city)
    {
        var dailyEvent = The.Progress.GetCityData(city).DailyEvent;
        // An active event requires an unlocked city and an event that is present, not pending a
        // switch, not expired and not completed.
        return IsCityUnlocked(cityInfoChain[city]) && dailyEvent != null
            && !dailyEvent.MustBeSwitched() && !dailyEvent.IsExpired() && !dailyEvent.IsCompleted();
    }

    public void Animate(string markerId)
    {
        Root["Map"].RunAnimation(markerId);
    }

    public void PreTransit(City fromCity)
    {
        PreTransit(GetCityInfo(fromCity));
    }

    public void PreTransit(CityInfo fromCity)
    {
        // Gives every "Spot" image under SpotAni the departing city's transition-spot texture,
        // sized to that texture's image size.
        var ti = new SerializableTexture(fromCity.City.GetTransitionSpotPath());
        foreach (Image spot in Root["Map"]["SpotAni"].Nodes.Where(n => n.Id == "Spot").Select(n => n as Image)) {
            spot.Size = new Vector2(ti.ImageSize.Width, ti.ImageSize.Height);
            spot.Texture = ti;
        }
        // Closes the slide panel and locks rotation, pins and buttons (level 1). It snaps the
        // camera to fromCity at MaxScale and disables back-button handling. TransitionTask later
        // releases all of these except autoRestoreScale.
        slideController.Close();
        manualRotationLocked = true;
        pinsLocked = true;
        LockButtons(1);
        LookAtCity(fromCity, instantly: true, autoZoom: false);
        SetScale(MaxScale, false);
        Animating = true;
        autoRestoreScale = false;
        disableBackButtonHandling = true;
        AddCcsButton(false, true);
    }

    public void Transit(City city)
    {
        Transit(GetCityInfo(city));
    }

    public void Transit(CityInfo fromCity)
    {
        // Runs the transition as a task on Root, so it continues over later frames.
        Root.Tasks.Add(TransitionTask(fromCity));
    }

    private void RunWithTimeout(float timeout, System.Action action)
    {
        Root.Tasks.Add(RunWithTimeoutTask(timeout, action));
    }

    /// <summary>
    /// Waits timeout seconds, then invokes the action; a null action is skipped.
    /// </summary>
    private IEnumerator<object> RunWithTimeoutTask(float timeout, System.Action action)
    {
        yield return timeout;
        if (action != null) {
            action();
        }
    }

    private IEnumerator<object> TransitionTask(CityInfo fromCity)
    {
        // The LockingFrame on The.World stays active for the whole transition.
        using (new LockingFrame(The.World)) {
            SetScale(MaxScale, false);
            bool checkMarkDone = false;

            CityInfo nextCity = cityInfoChain.Next(fromCity);
            // Transition time is the angular distance divided by π/5, clamped to [1, 2] seconds.
            // For example, 3π/10 gives 1.5 s, and a missing next city gives 1 s.
            float transitionTime = 1;
            if (nextCity != null) {
                float angleDistance = AngleDifference(fromCity, nextCity);
                transitionTime = Mathf.Clamp(angleDistance / (Mathf.Pi / 5), min: 1f, max: 2f);
            }

            var fx = Root["Map"]["CheckmarkFX"];
            var fxpos = fx.Position;
            // The checkmark FX is moved to the departing pin while the map's "Transition"
            // animation plays; its original position is restored in the marker callback.
            fx.Position = GetPinScreenPosition(fromCity, fx.Parent.AsWidget);
            Root["Map"].RunAnimation("Transition");
            // The camera move starts only when the animation reaches the "Transition_OnCheck"
            // marker. With speed 1/transitionTime, the rotation lasts about transitionTime. Moving
            // on from the dummy coming-soon city is skipped. The task waits on checkMarkDone until
            // this callback runs.
            Root["Map"].Markers["Transition_OnCheck"].CustomAction = () => {
                if (fromCity.Id != comingSoonCityInfo.Id || !(comingSoonCityInfo is DummyCityInfo)) {
                    if (nextCity != null) {
                        SetPathVisible(fromCity, true);
                        LookAtCity(nextCity, autoZoom: false,
                            speed: 1 / transitionTime, backward: fromCity.City.BackwardTransition());
                    }
                }
                fx.Position = fxpos;
                checkMarkDone = true;
            };
            while (!checkMarkDone)
                yield return null;
            {
                // Zoom dip that runs alongside the rotation. sin(amount·π) goes 0→1→0 over
                // transitionTime, so the scale reaches minScale at the midpoint and then returns.
                // For example, T = 2 lowers the scale by 0.2, and T = 1 lowers it by 0.1.
                float initScale = scale;
                float minScale = Mathf.Clamp(initScale - 0.2f * (transitionTime / 2), MinScale, MaxScale);
                float amount = 0;
                float speed = 1f / transitionTime;
                while (amount < 1f) {
                    amount = Mathf.Clamp(amount + Task.Current.Delta * speed, 0, 1);
                    float scaleCoeff = Mathf.Sin(amount * Mathf.Pi);
                    SetScale(initScale - (initScale - minScale) * scaleCoeff, false);
                    yield return null;
                }
            }
            fxpos = fx.Position;
            // Plays the FX at the arriving pin. Yielding the node waits until its animation
            // finishes, and then its position is restored.
            fx.Position = GetPinScreenPosition(nextCity, fx.Parent.AsWidget);
            fx.RunAnimation("FX");
            yield return fx;
            fx.Position = fxpos;
            // Selects the next city unless the departing city is the dummy coming-soon entry,
            // matching the check in the marker callback.
            if (fromCity.Id != comingSoonCityInfo.Id || !(comingSoonCityInfo is DummyCityInfo)) {
                var newCity = cityInfoChain.Next(fromCity);
                SelectCity(newCity, centerPin: false);
            }

            // Releases the locks set by PreTransit; level 1 matches LockButtons(1).
            UnlockButtons(1);

            manualRotationLocked = false;
            pinsLocked = false;
            Animating = false;
            disableBackButtonHandling = false;
        }
    }

    private void OnBtnExitClick()
    {
        // Ignored while the dialog is closing.
        if (closing)
            return;
        string confirmationText = "[2449]Exit from game placeholder";
        Action okAction = () => {
            // The flag is set only for the duration of the activity's OnBackPressed call and is
            // cleared afterward. Exceptions from the call are logged rather than rethrown.
            Application.CallBaseAndroidActivityOnBackPressed = true;
            if (ActivityDelegate.Instance != null && ActivityDelegate.Instance.Activity != null) {
                try {
                    ActivityDelegate.Instance.Activity.OnBackPressed();
                }
                catch (Exception e) {
                    Logger.Write(e.ToString());
                }
            }
            Application.CallBaseAndroidActivityOnBackPressed = false;
        };
        new Confirmation(confirmationText, okAction, true);
    }

    protected override bool HandleAndroidBackButton()
    {
        // Closes the in-game menu first. Otherwise it asks to confirm exit, unless back handling
        // is disabled, as it is during a transit. Returning true reports every back press as
        // handled.
        if (inGameMenuControl.Opened) {
            inGameMenuControl.Hide();
        }
        else if (!disableBackButtonHandling) {
            OnBtnExitClick();
        }
        return true;
    }

    void SetupBoatListPage()
    {
        boatListView = new ListView(Root.Find<Frame>("ResCargoList"), ScrollDirection.Vertical) {
            ScrollWhenContentFits = false
        };

        // Las Vegas is added only when it is both enabled in config and available.
        var availableCities = EnumerateAvailableCitiesFromChain().ToList();
        if (The.Config.IsLasVegasEnabled() && CityExtensions.IsLasVegasAvailable()) {
            availableCities.Add(City.LasVegas);
        }

        foreach (City city in availableCities) {
            CityData data = The.Progress.GetCityData(city);
            // A boat is created for each city that has a sent timestamp and a defined destination.
            if (data.BoatSentTimeStamp != null && CityTools.IsDefined(data.BoatSentDestination)) {
                Boat boat = new Boat();
                boat.cityFrom = city;
                boat.cityTo = (City)data.BoatSentDestination;
                boats.Add(boat);
            }
        }
        bool weHaveBoats = boats.Count > 0;

        Root["BtnResCargoPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.BoatList);

        Root["ResCargoList"].RunAnimation(weHaveBoats ? "Boats" : "NoBoats");

        if (weHaveBoats) {
            Widget templateSlot = Root["ResCargoTemplate"];
            foreach (Boat boat in boats) {
                // Each boat gets its own deep clone of the template slot.
                boat.slot = templateSlot.DeepCloneFast() as Widget;
                InitBoatSlot(boat);
            }
        }
    }

    void InitBoatSlot(Boat boat)
    {
        (boat.slot["From"] as IText).OverflowMode = TextOverflowMode.Minify;
        (boat.slot["To"] as IText).OverflowMode = TextOverflowMode.Minify;
        (boat.slot["Timer"] as IText).OverflowMode = TextOverflowMode.Minify;

        boat.slot.Visible = true;
        boat.slot["From"].Text = "[909]<s>From:</s> {0}".Localize(boat.cityFrom.GetLocalizationName(true));
        boat.slot["To"].Text = "[1277]<s>To:</s>".Localize() + " " + boat.cityTo.GetLocalizationName(true);

        // Confirming the unload adds the amount to the destination's resource matching the type
        // (Industrial maps to Tech). It clears the sent timestamp so the boat is not rebuilt,
        // saves, and removes the slot, switching to "NoBoats" when the list becomes empty. An
        // unmatched type adds nothing but still clears the boat.
        boat.slot["BtnUnload"].Clicked = () => {
            new Confirmation("[4231]Your resources were delivered to {0}".Localize(
                boat.cityTo.GetLocalizationName(true)),
            () =>
            {
                CityData cityFrom = The.Progress.GetCityData(boat.cityFrom);
                CityData cityTo = The.Progress.GetCityData(boat.cityTo);

                int artAmount = 0, scienceAmount = 0, techAmount = 0;
                switch (cityFrom.BoatSentResourceType) {
                    case ResourceBuildingType.Industrial:
                        cityTo.TechResources += cityFrom.BoatSentResourceAmount;
                        techAmount += cityFrom.BoatSentResourceAmount;
                        break;
                    case ResourceBuildingType.Science:
                        cityTo.ScienceResources += cityFrom.BoatSentResourceAmount;
                        scienceAmount += cityFrom.BoatSentResourceAmount;
                        break;
                    case ResourceBuildingType.Art:
                        cityTo.ArtResources += cityFrom.BoatSentResourceAmount;
                        artAmount += cityFrom.BoatSentResourceAmount;
                        break;
                }
                cityFrom.BoatSentTimeStamp = null;
                The.ApplicationData.Save();

                boats.Remove(boat);
                boatListView.Remove(boat.slot);
                if (!boats.Any()) {
                    Root["ResCargoList"].RunAnimation("NoBoats");
                }
                DataTracking.FireEventCollectSoft(artAmount, techAmount, scienceAmount, 0, "port", boat.cityTo);
            }, false);
        };
        var btnGotoCity = boat.slot.Find<Button>("BtnGotoCity");
        btnGotoCity.Draggable = true;
        btnGotoCity.Clicked = () =>
            SelectCity(cityInfoChain[boat.cityTo], centerPin: false);

        // The first check uses the "Completed" animation; later per-frame checks use "Complete"
        // for an arrival that happens while the list is shown.
        boat.Arrived = UpdateBoatArrivalTime(boat, immediateCompletionAnim: true);

        if (!boat.Arrived) {
            // Polls once per frame and stops querying after arrival.
            boat.slot.Updating += delta =>
            {
                if (!boat.Arrived) {
                    boat.Arrived = UpdateBoatArrivalTime(boat, immediateCompletionAnim: false);
                }
            };

            boat.slot["BtnSkip"].Clicked += () =>
            {
                new SkipBoat(boat.cityFrom, City.Sydney, () =>
                {
                    if (!boat.Arrived) {
                        CityData cityFrom = The.Progress.GetCityData(boat.cityFrom);
                        // Backdates the sent time by the travel time plus 10 s, so the next update
                        // sees the boat as arrived. For example, a 3600 s trip gives now − 3610 s,
                        // which yields elapsed 3610 ≥ 3600. This happens only if the boat has not
                        // already arrived.
                        cityFrom.BoatSentTimeStamp = TimeServer.GetTime(fairTime: false)
                            - new TimeSpan(hours: 0, minutes: 0, seconds:
                                (int)boat.cityFrom.GetBoatTravelTimeTo((City)cityFrom.BoatSentDestination) + 10);
                        The.ApplicationData.Save();
                    }
                }).GoldBarProvider = GetGoldBar;
            };
        }

        CityData boatCityData = The.Progress.GetCityData(boat.cityFrom);
        if (boatCityData.BoatSentResourceType == ResourceBuildingType.Industrial) {
            boat.slot["ResIco"].RunAnimation("Tech");
        } else if (boatCityData.BoatSentResourceType == ResourceBuildingType.Science) {
            boat.slot["ResIco"].RunAnimation("Science");
        } else if (boatCityData.BoatSentResourceType == ResourceBuildingType.Art) {
            boat.slot["ResIco"].RunAnimation("Art");
        }

        // Detaches the clone from the template's parent before adding it to the list view.
        boat.slot.Unlink();
        boatListView.Add(boat.slot);
    }
    /// <summary>
    /// Requires a non-null BoatSentTimeStamp. Elapsed seconds are measured with non-fair server
    /// time and compared with the travel time. For example, travel 600 s with 150 s elapsed gives
    /// progress 0.25 and 450 s left. Returns true once arrived; a travel time of 0 counts as
    /// arrived before the division.
    /// </summary>
    bool UpdateBoatArrivalTime(Boat boat, bool immediateCompletionAnim)
    {
        CityData cityFrom = The.Progress.GetCityData(boat.cityFrom);
        var ts = TimeServer.GetTime(fairTime: false) - cityFrom.BoatSentTimeStamp.Value;
        int sentTime = (int)ts.TotalSeconds;
        int sendTimeFrom = boat.cityFrom.GetBoatTravelTimeTo((City)cityFrom.BoatSentDestination);
        if (sentTime >= sendTimeFrom) {
            boat.slot.RunAnimation(immediateCompletionAnim ? "Completed" : "Complete");
            boat.slot["Timer"].Text = "[910]<s>Arrival time:</s> {0}".Localize("[920]Arrived".Localize());
            return true;
        }
        boat.slot.SetProgressBar("Progress", "Full", (float)sentTime / (float)sendTimeFrom);

        int timeLeft = sendTimeFrom - sentTime;
        string arrivalTime = "[910]<s>Arrival time:</s> {0}".Localize(
                Toolbox.GetFormattedTime((long)timeLeft, showSecs: true, localized: false));
        boat.slot["Timer"].Text = arrivalTime;

        return false;
    }

    void ShowNeedDownload(City city, Action onOk)
    {
        Bundle bundle = city.GetBundle();
        // Shows the download prompt with the city's localized name and bundle size; onOk is passed
        // through to the dialog.
        new NeedDownload(city.GetLocalizationName(false), city.GetBundleSize().ToString(), onOk);
    }

    bool CheckNetwork()
    {
        // When offline, shows the no-connection dialog on the Alert layer and returns false, so
        // callers can stop.
        if (Toolbox.IsNetworkAvailable())
            return true;
        new NoInternetConnectionDialog(false, Layer.Alert);
        return false;
    }
}
}
