/*
 * Passport page holding a city's key-building stamps, built from a RightPage template whose
 * numbered Postage widgets each become a Stamp. Create picks the subclass from the stamp count.
 * RunClaimRewardAnimation raises IsClaiming and starts ClaimEverythingTask. That task claims every
 * claimable stamp in turn with a short gap and picks at random which stamps spawn vouchers. It
 * clears the flag once all claims have been started.
 */
namespace Match.Passport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;

    abstract class StampsPage : Page
    {
        public Stamp[] Stamps { get; private set; }

        bool isClaiming;

        public override bool IsClaiming
        {
            get { return this.isClaiming; }
        }

        protected StampsPage(City city, PassportController passport, string widgetName, int stampCount)
            : base(passport, widgetName)
        {
            {
                this.Root.RunAnimation("Shown");
                var config = city.GetConfig();
                var cityData = The.Progress.GetCityData(city);
                var kbstampsClaimed = cityData.KeyBuildingStampsClaimed;
                var configKb = config.KeyBuildings.Count;
                // Saved claim flags are padded with false up to the configured key building count.
                // If the saved list is already longer, delta is negative; that case is only
                // logged.
                var delta = configKb - kbstampsClaimed.Count;
                if (delta < 0)
                    Lime.Logger.Write("configKB: {0}, kbstampsClaimed: {1}", configKb, kbstampsClaimed.Count);
                kbstampsClaimed.AddRange(Enumerable.Repeat(false, Math.Max(0, delta)));
                var unlocked = PassportDialog.IsCityUnlocked(city) && passport.Intro == false;
                // Honolulu's stamps start at key building 1, so widget Postage01 maps to index 1
                // there and to index 0 for other cities.
                var kbOffset = city == City.Honolulu ? 1 : 0;
                // Unless the city is unlocked outside the intro, a stamp is created only if its
                // key building flag exists and is true. Stamps can then be shorter than
                // stampCount, and array positions no longer match widget numbers.
                this.Stamps = Enumerable.Range(0, stampCount).Where(index => unlocked || index + kbOffset < cityData.KeyBuildings.Count && cityData.KeyBuildings[index + kbOffset]).
                    Select(index => new Stamp(this.Root["Postage{0:00}", index + 1], city, index + kbOffset, passport)).
                    ToArray();
            }
        }

        public override int UnclaimedRewardCount
        {
            get { return this.Stamps == null ? 0 : this.Stamps.Count(stamp => stamp.CanClaim); }
        }

        public IEnumerator<object> ClaimEverythingTask(float speed, ClaimRewardCutScene cutScene)
        {
            if (this.Stamps != null)
            {
                var claimedOff = this.Stamps.Where(stamp => stamp.CanClaim).ToList();
                // Between 7 and 11 stamps spawn vouchers, since the upper bound is excluded, and
                // each spawner carries the city's vouchers divided by the number of spawners
                // actually picked, which is smaller when fewer stamps are claimable.
                var voucherSpawnerCount = Mathf.RandomInt(7, 12);
                var voucherSpawners = claimedOff.GetRandomSubsequence(voucherSpawnerCount).ToList();
                foreach (var stamp in claimedOff)
                {
                    // Claim only adds a task to that stamp's root, so the loop doesn't wait for
                    // the animation. The yield spaces the starts by 0.05 divided by speed.Sqr(),
                    // so a higher speed shortens the gap.
                    stamp.Claim(voucherSpawners.Contains(stamp), cutScene.VouchersPerCity / voucherSpawners.Count, cutScene);
                    yield return 0.05f / speed.Sqr();
                }
                // The flag drops as soon as the last claim has been started, while those stamp
                // animations may still be running.
                this.isClaiming = false;
            }
        }

        public static StampsPage Create(City city, PassportController passport, int stampCount)
        {
            // Maps the template's stamp count to its page subclass; any count other than 12, 13 or
            // 15 throws NotImplementedException.
            switch (stampCount)
            {
                case 12:
                    return new StampsPage12(city, passport);
                case 13:
                    return new StampsPage13(city, passport);
                case 15:
                    return new StampsPage15(city, passport);
                default: throw new NotImplementedException();
            }
        }

        public override void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
        {
            this.isClaiming = true;
            this.Root.Tasks.Add(this.ClaimEverythingTask(speed, cutScene));
        }
    }

    class StampsPage12 : StampsPage
    {
        public StampsPage12(City city, PassportController passport) : base(city, passport, "RightPage12", 12) { }
    }

    class StampsPage15 : StampsPage
    {
        public StampsPage15(City city, PassportController passport) : base(city, passport, "RightPage15", 15) { }
    }
}
