/*
 * One key-building stamp on a passport page, tied to a template widget and to the claim flag
 * stored at keyBuildingIndex in the city's progress data. The constructor picks one of three
 * looks. A building that isn't fully constructed gets a blueprint texture and a name tooltip. A
 * built but unclaimed one gets a claim animation and a task waiting for a click. A claimed one
 * opens building info. Both the player's click and a page-wide cutscene calling Claim go through
 * ClaimTask; only the click path credits vouchers to progress.
 */
namespace Match.Passport
{
    using System;
    using System.Collections.Generic;
    using Lime;

    class Stamp
    {
        private readonly City city;
        private readonly int keyBuildingIndex;
        private readonly PassportController passport;
        readonly Widget root;
        /// <summary>
        /// When false, ClaimTask marks the stamp claimed but neither credits nor flies any
        /// vouchers.
        /// </summary>
        public bool WillSpawnVouchers = true;

        public Stamp(Widget root, City city, int keyBuildingIndex, PassportController passport)
        {
            this.passport = passport;
            this.root = root;
            this.city = city;
            this.keyBuildingIndex = keyBuildingIndex;

            if (this.IsKeyBuildingConstructed)
            {
                if (this.IsClaimed)
                    this.SetupClaimedStamp();
                else
                    this.SetupUnlockedStamp();
            }
            else
                this.SetupBlueprintStamp();
        }

        public Widget Root
        {
            get { return this.root; }
        }

        CityData CityData
        {
            get { return The.Progress.GetCityData(this.city); }
        }

        public bool IsKeyBuildingConstructed
        {
            get
            {
                return this.city.IsKeybuildingFullyConstructed(this.keyBuildingIndex);
            }
        }

        public bool IsClaimed
        {
            // The index must lie within KeyBuildingStampsClaimed; StampsPage pads that list to the
            // configured key building count before it creates stamps.
            get { return this.CityData.KeyBuildingStampsClaimed[this.keyBuildingIndex]; }
            set { this.CityData.KeyBuildingStampsClaimed[this.keyBuildingIndex] = value; }
        }

        public bool CanClaim
        {
            get { return this.IsKeyBuildingConstructed && !this.IsClaimed; }
        }

        public Widget Button
        {
            get { return this.root["Button"]; }
        }

        public Widget PicContainer
        {
            get { return this.root["PicContainer"]; }
        }

        public Lime.Image Postage
        {
            get { return this.root["Postage"] as Lime.Image; }
        }

        void SetupBlueprintStamp()
        {
            this.SetupTexture(true);
            this.Button.Clicked = () => {
                var tipWidget = this.passport.Root["BuildingInfo"];
                {
                    var titleText = tipWidget["Title"];
                    titleText.Text = this.city.KeyBuildingName(this.keyBuildingIndex).LocalizeAndStripBracketsWithText();
                    ((IText)titleText).OverflowMode = TextOverflowMode.Ellipsis;
                }
                tipWidget.RunAnimation("Show");
                var pos = this.Postage.CalcPositionInSpaceOf(tipWidget.ParentWidget);

                // In portrait the tip is rotated, and its horizontal pivot shifts so the tip stays
                // inside the window. Example: window width 800, tip width 200 and postage centre
                // at x 750 give a right overflow of 750 + 100 - 800 = 50, so pivotX becomes 0.5 +
                // 50/200 = 0.75. With the centre at x 50, the left overflow is 100 - 50 = 50 and
                // pivotX becomes 0.25.
                if (The.Application.IsPortraitOrientation)
                {
                    tipWidget.Rotation = -90;
                    {
                        float pivotX = 0.5f;
                        var delta = Postage.CalcAABBInWindowSpace();
                        var width = tipWidget.CalcAABBInWindowSpace().Width;
                        var right = delta.Center.X;
                        var splusX = right + width/2f - The.Window.ClientSize.Width;
                        if (splusX > 0) {
                            pivotX += splusX / width;
                        }
						
                        var sminusX = width / 2f - right;
                        if (sminusX > 0) {
                            pivotX -= sminusX / width;
                        }
                        tipWidget.Pivot = new Vector2 (pivotX, 1f);
                    }
                }
                else
                {
                    tipWidget.Rotation = 0;
                    tipWidget.Pivot = new Vector2(1, 0.5f);
                }

                tipWidget.Position = pos;
                this.passport.BuildingTipVisible = true;
            };
        }

        void SetupUnlockedStamp()
        {
            this.SetupTexture();
            this.root.RunAnimation("Claim");
            this.root.Tasks.Add(this.AwaitClaimTask());
        }

        void SetupClaimedStamp()
        {
            this.SetupTexture();
            this.root.RunAnimation("Downloaded");
            this.Button.Clicked = () => new BuildingInfo(this.city, this.keyBuildingIndex);
        }

        void SetupTexture(bool isBlueprint = false)
        {
            // Example: key building index 0 gives file 01 under the city's id folder, and 01b for
            // the blueprint texture.
            var path = String.Format("Shell/Passport/Postage/{0}/{1:00}", this.city.Id(), this.keyBuildingIndex + 1) + (isBlueprint ? "b" : "");
            this.Postage.Texture = new SerializableTexture(path);
            this.PicContainer.RunAnimation("Downloaded");
        }

        IEnumerator<object> AwaitClaimTask()
        {
            // Polls once per frame until the stamp's button reports a click.
            while (!this.Button.WasClicked())
            {
                yield return 0;
            }

            // Checked again after the wait, because the stamp may have been claimed meanwhile;
            // ClaimTask also checks CanClaim.
            if (this.IsClaimed == false)
            {
                Kontagent.FireEvent((this.keyBuildingIndex + 1).ToString(), 1, 1, "passport", this.city.Id(), "stamp");
                DataTracking.FireEventCollectVouchers(this.RewardVouchers(), "passport_stamp", this.city, "", 0);
                // The nested task runs within this one. With the default applyVouchers, it adds
                // RewardVouchers to progress and saves.
                yield return ClaimTask((p, a) => this.passport.FlyVouchersAction(new Rectangle(p, p), 1, The.Progress.Vouchers), amount:this.RewardVouchers());
            }
        }

        public int RewardVouchers()
        {
            return The.Config.KeyBuildingStampVouchersReward;
        }

        public void Claim(bool isVoucherSpawner, float amount, ClaimRewardCutScene cutScene)
        {
            // Used by the page-wide claim: vouchers are not credited here, only flown by the
            // cutscene with the given per-stamp amount.
            this.root.Tasks.Add(
                this.ClaimTask((p, a) => cutScene.FlyVouchers(new Rectangle(p, p), 1, a), applyVouchers:false, isVoucherSpawner:isVoucherSpawner, amount:amount));
        }

        /// <summary>
        /// Does nothing unless the stamp is built and unclaimed. The flag is set before any yield,
        /// so a second call on the same stamp finds CanClaim false. The credited amount is
        /// truncated to int, so 2.9 adds 2.
        /// </summary>
        IEnumerator<object> ClaimTask(Action<Vector2, float> flyVouchersAction, bool applyVouchers = true, bool isVoucherSpawner = true, float amount = 1)
        {
            if (this.CanClaim)
            {
                this.IsClaimed = true;
                if (applyVouchers && this.WillSpawnVouchers)
                {
                    The.Progress.Vouchers += (int)amount;
                    The.ApplicationData.Save();
                    Kontagent.FireEvent("voucher", (int)amount, 1, "economy", "voucher_collect", "stamp");
                }

                this.root.RunAnimation("Show");
                if (this.WillSpawnVouchers)
                    flyVouchersAction(this.Postage.GlobalPosition, amount);

                // Yields the root to the task runner before switching the stamp to its claimed
                // look and click handler.
                yield return this.root;
                this.SetupClaimedStamp();
            }
        }
    }
}
