/*
 * Sets up the start-level dialog for a helping-hand (So) level before the base initializer runs.
 * It marks the shared data as So and sets LevelIndex and SubLevelIndex to -1. It then wires the
 * titles, number, animations and level card. If the city uses the new rotation, it fills the
 * SOLVLNew panel with the So config's title, description and character scene; otherwise it sets up
 * the SOLVL building panel. base.Initialize is called only after LevelTitle and the booster
 * tracking delegate are set.
 */
using System;
using Lime;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.StartLevelDialog;

public class SoStartLevelDialogInitializer : StartLevelDialogInitializer
{
	public override void Initialize(StartLevelDialogData data)
	{
		this.data = data;
		data.So = true;
		data.LevelIndex = -1;
		data.SubLevelIndex = -1;
		data.InitializeSODialog = true;
		// A null or blank language falls back to "en". French puts a space before the colon: with
		// SoLevelIndex 2 and text "Bakery", the argument is "3 : Bakery" in French and "3: Bakery"
		// otherwise.
		string language = (string.IsNullOrWhiteSpace(Lime.Application.CurrentLanguage) ? "en" : Lime.Application.CurrentLanguage.ToLower());
		string devider = ((language == "fr") ? " : " : ": ");
		((IText)data.Root["SOLVL/SOTitle"]).TextProcessor += delegate(ref string text, Widget widget)
		{
			// The delegate captures data, so SoLevelIndex is read each time the processor runs,
			// not when it is attached.
			text = "[523]Helping hand {0}".Localize((data.SoLevelIndex + 1).ToString() + devider + text);
		};
		((IText)data.Root["SOLVL/SOTitle"]).OverflowMode = TextOverflowMode.Minify;
		// SoLevelIndex is zero-based, so index 0 is shown as "1".
		data.Root["SONumber"].Text = (data.SoLevelIndex + 1).ToString();
		data.Root["Window"].RunAnimation("SO");
		data.Root["LVLRotation"].RunAnimation(data.City.UsingNewLVLRotation() ? "SONew" : "SO");
		new SecondaryLevelCardControl(data.Root["CardPic"], data.City, data.SoLevelIndex, data.ExtraLevelDescription, data.SecondaryLevelData, data.Info);
		if (data.City.UsingNewLVLRotation())
		{
			((IText)data.Root["SOLVLNew/SOTitle"]).TextProcessor += delegate(ref string text, Widget widget)
			{
				text = "[523]Helping hand {0}".Localize((data.SoLevelIndex + 1).ToString() + devider + text);
			};
			((IText)data.Root["SOLVLNew/SOTitle"]).OverflowMode = TextOverflowMode.Minify;
			// The config list is indexed directly by SoLevelIndex, so an index past its end throws
			// here.
			SoConfig soConfig = data.City.GetSOConfigs()[data.SoLevelIndex];
			Widget soLevelNew = data.Root["SOLVLNew"];
			soLevelNew["SOTitle"].Text = soConfig.Title.Localize();
			soLevelNew["Info"].Text = soConfig.Description.Localize();
			Frame frame = null;
			if (data.City.UsingSeparateCharacterScenes())
			{
				// With separate character scenes, each character has its own scene, which plays
				// "Def".
				frame = (Frame)Node.Load(data.City.GetCharacterScenePath(soConfig.Character));
				frame.RunAnimation("Def");
			}
			else
			{
				// In the shared scene, the character is chosen by an animation with its name. If
				// that animation is missing, only a warning is logged, and the frame is still
				// pushed into the container.
				frame = (Frame)Node.Load(data.City.GetCharactersScenePath());
				if (!frame.TryRunAnimation(soConfig.Character))
				{
					Logger.Warn("Couldn't run character animation in SO container on start level dialog: " + soConfig.Character);
				}
			}
			Frame charContainer = soLevelNew["CharContainer"] as Frame;
			charContainer.PushNode(frame);
			// Halloween cities get a fixed container size, pivot, scissor clipping and a 50,50
			// offset before the Halloween transform is applied.
			if (data.City is City.Halloween2018 or City.Halloween2021 or City.Halloween2024)
			{
				charContainer.Size = new Vector2(345f, 378f);
				charContainer.Pivot = new Vector2(0.61838f, 0.99674f);
				charContainer.ClipChildren = ClipMethod.ScissorTest;
				frame.Position = new Vector2(50f, 50f);
				global::Match.ScreensAndDialogs.Map.Halloween2018.TransformCharacterForDialogs(frame);
			}
			// This offset is added on top of any Halloween offset, so Zach moves 85 units down
			// from wherever the frame already sits.
			if (soConfig.Character == "Zach")
			{
				frame.Position += new Vector2(0f, 85f);
			}
		}
		else
		{
			BuildingInfo.Setup(data.Root["SOLVL"], data.City, data.SoLevelIndex);
			// Only these cities clip AllChars to its bounds.
			if (data.City is City.BBQParty or City.BBQParty2_ or City.BBQParty3_ or City.BBQParty2023 or City.BBQParty2024)
			{
				(data.Root["SOLVL"]["AllChars"] as Frame).ClipChildren = ClipMethod.ScissorTest;
			}
		}
		if (Toolbox.IsSkinEnabled(Skins.Carnival))
		{
			// This hook is attached in both layout branches, always on the SOLVL panel.
			data.Root["SOLVL/AllChars"].Updating += TryToApplyCarnivalCharacter;
		}
		// ExtraLevels stores the main level number one-based. For example, Level 12 gives mainLevelIndex 11
		// and the title "12a".
		int mainLevelIndex = CityTools.GetConfig(data.City).ExtraLevels[data.SoLevelIndex].Level - 1;
		string levelTitle = $"{mainLevelIndex + 1}a";
		// Purchases are reported with location "prelevel" and the "Na" title. A gold event is then
		// sent for the same tracking name.
		data.SendDataTrackingBoosterPurchaseEvent = delegate(string dataTrackingName, int numItems, int price)
		{
			DataTracking.FireEventBuyPowerup(price, dataTrackingName, numItems, "prelevel", data.City, levelTitle, 0, data.SurpriseReward, data.Info.Hash, 0);
			SendPurchasedForGoldEvent(dataTrackingName);
		};
		data.LevelTitle = levelTitle;
		base.Initialize(data);
	}
}
