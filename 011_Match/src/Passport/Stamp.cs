/*
 * Drives one key-building postage stamp for a city on the passport. The constructor picks a state
 * from the building's construction and the saved claimed flag. Blueprint stamps open a positioned
 * tip, unlocked stamps wait for a click to claim vouchers, and claimed stamps open a fun fact.
 * Claiming always goes through ClaimTask, either directly or via Claim with a cut scene's voucher
 * accounting.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	public class Stamp
	{
		public Widget Root => root;

		private CityData CityData => The.Progress.GetCityData(city);
		
		public bool IsKeyBuildingConstructed => CityTools.IsKeybuildingFullyConstructed(city, keyBuildingIndex);

		public bool IsClaimed {
			// Reads and writes the city's saved per-building claimed flags, indexed by
			// keyBuildingIndex.
			get => CityData.KeyBuildingStampsClaimed[keyBuildingIndex];
			set => CityData.KeyBuildingStampsClaimed[keyBuildingIndex] = value;
		}

		public bool CanClaim => IsKeyBuildingConstructed && !IsClaimed;

		public Widget Button => root["Button"];

		public Widget PicContainer => root["PicContainer"];

		public Image Postage => root["Postage"] as Image;
		
		public bool WillSpawnVouchers = true;

		public Stamp(Widget root, City city, int keyBuildingIndex, PassportController passport)
		{
			this.passport = passport;
			this.root = root;
			this.city = city;
			this.keyBuildingIndex = keyBuildingIndex;
			if (IsKeyBuildingConstructed) {
				if (IsClaimed) {
					SetupClaimedStamp();
				} else {
					SetupUnlockedStamp();
				}
			} else {
				SetupBlueprintStamp();
			}
		}

		private void SetupBlueprintStamp()
		{
			SetupSprite(true);
			Button.Clicked = () => {
				var buildingInfo = passport.Root["BuildingInfo"];
				buildingInfo.Layer = 24;
				buildingInfo["Title"].Text = Toolbox.LocalizeAndStripBracketsWithText(city.KeyBuildingName(keyBuildingIndex));
				buildingInfo.RunAnimation("Show");

				// In portrait the tip is rotated -90 and its horizontal pivot is shifted to keep
				// it inside the window. Example: window width 1000, stamp centre 900 and tip width
				// 400 give rightFree 100, so pivotX becomes 0.75.
				var pos = Postage.CalcPositionInSpaceOf(buildingInfo.ParentWidget);
				if (The.Application.IsPortraitOrientation) {
					buildingInfo.Rotation = -90f;
					
					float pivotX = 0.5f;
					
					var stampRect = Postage.CalcAABBInWindowSpace();
					var rect = buildingInfo.CalcAABBInWindowSpace();
					float rectWidth = rect.Width;
					var stampCenter = stampRect.Center.X;
					
					var rightFree = stampCenter + rectWidth / 2 - The.Window.ClientSize.X;
					if (rightFree > 0) {
						pivotX += rightFree / rectWidth;
					}
				
					var leftFree = rectWidth / 2 - stampCenter;
					if (leftFree > 0) {
						pivotX -= leftFree / rectWidth;
					}
					
					buildingInfo.Pivot = new Vector2(pivotX, 1);
				} else {
					buildingInfo.Rotation = 0f;
					buildingInfo.Pivot = new Vector2(1, 0.5f);
				}
				buildingInfo.Position = pos;
				passport.BuildingTipVisible = true;
			};
		}

		private void SetupUnlockedStamp()
		{
			SetupSprite();
			root.RunAnimation("Claim");
			root.Tasks.Add(AwaitClaimTask());
		}

		private void SetupClaimedStamp()
		{
			SetupSprite();
			root.RunAnimation("Downloaded");
			Button.Clicked = () => {
				new PassportKBFunFact(city, keyBuildingIndex);
			};
		}

		void SetupSprite(bool isBlueprint = false)
		{
			var cityName = city == City.SanFrancisco && CityExtensions.UseNewSanFrancisco 
				? "SanFranciscoNew" 
				: city.Id();			
			// Example: keyBuildingIndex 0 for a blueprint gives Shell/Passport/Postage/<city>/01b.
			var spriteName = $"Shell/Passport/Postage/{cityName}/{keyBuildingIndex + 1:00}" + (isBlueprint ? "b" : "");
			Postage.Sprite = new SerializableSprite(spriteName);
			PicContainer.RunAnimation("Downloaded");
		}

		/// <summary>
		/// Waits for a button click. A stamp already claimed by then just ends. Otherwise the
		/// reward is tracked and ClaimTask adds vouchers to progress and flies them.
		/// </summary>
		IEnumerator<object> AwaitClaimTask()
		{
			while (!Button.WasClicked()) {
				yield return 0;
			}
			
			if (!IsClaimed) {
				DataTracking.FireEventCollectVouchers(RewardVouchers(), "passport_stamp", city, "");
				yield return ClaimTask((p, a) => passport.FlyVouchersAction(p, 1, The.Progress.Vouchers
				), applyVouchers: true, isVoucherSpawner: true, RewardVouchers()
				);
			} else {
				yield break;
			}
		}

		public int RewardVouchers()
		{
			return The.Config.KeyBuildingStampVouchersReward;
		}

		/// <summary>
		/// Used by the cut scene: vouchers are not added to progress here, and the amount is handed
		/// to the cut scene's FlyVouchers.
		/// </summary>
		public void Claim(bool isVoucherSpawner, float amount, ClaimRewardCutScene cutScene)
		{
			root.Tasks.Add(ClaimTask((p, a) => cutScene.FlyVouchers(p, 1, a), applyVouchers: false, isVoucherSpawner, amount));
		}
		
		/// <summary>
		/// Marks the stamp claimed before any animation, so a second run exits at CanClaim.
		/// Vouchers are added and saved only when applyVouchers and WillSpawnVouchers both hold.
		/// After the Show animation the stamp switches to its claimed setup.
		/// </summary>
		IEnumerator<object> ClaimTask(System.Action<Widget, float> flyVouchersAction, bool applyVouchers = true, bool isVoucherSpawner = true, float amount = 1)
		{
			if (!CanClaim) {
				yield break;
			}
			IsClaimed = true;
			if (applyVouchers && WillSpawnVouchers) {
				The.Progress.Vouchers += (int)amount;
				The.ApplicationData.Save();	
			}
			root.RunAnimation("Show");
			if (WillSpawnVouchers) {
				flyVouchersAction(Postage, amount);	
			}
			yield return root;
			SetupClaimedStamp();
		}		
		
		private readonly City city;
		private readonly int keyBuildingIndex;
		private readonly PassportController passport;
		private readonly Widget root;
	}
}
