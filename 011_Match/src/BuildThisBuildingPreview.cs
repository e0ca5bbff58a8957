/*
 * Shows a preview of a key building that cannot be built from here. The constructor copies node
 * animators and markers from the "Shell/BuildThisBuilding" scene onto this dialog's blueprint,
 * then fills in the name, description and building info. It ends by calling Setup, which lists
 * each nonzero cost and marks which ones the player can afford. Setup runs only from the
 * constructor, so the display shows resources as they were when the dialog opened.
 */
using System;
using Lime;

namespace Match
{
	public class BuildThisBuildingPreview : Dialog
	{
		private City city;
		private bool isBuildingAllowed;
		private KeyBuildingDesc desc;

		public BuildThisBuildingPreview(City city, int id, KeyBuildingDesc desc) : base("Shell/BuildThisBuildingPreview", "Show")
		{
			this.city = city;
			this.desc = desc;
			var bluePrint = Root["BluePrint"];
			var bluePrintTemplate = (Widget)FrameLoader.Load("Shell/BuildThisBuilding");
			bluePrintTemplate = bluePrintTemplate["BluePrint"];
			// Template nodes are matched to this blueprint by Id, and those without a counterpart
			// are skipped; each animator goes through Lime.Cloner.Clone before being added.
			foreach (var node in bluePrintTemplate.Nodes)
			{
				var targetNode = bluePrint.TryFindNode(node.Id);
				if (targetNode != null)
					foreach (var animator in node.Animators)
						targetNode.Animators.Add(Lime.Cloner.Clone(animator));
			}
			// Markers are appended as-is, with no cloning, and are added after any markers the
			// blueprint already has.
			foreach (var marker in bluePrintTemplate.DefaultAnimation.Markers)
				bluePrint.DefaultAnimation.Markers.Add(marker);

			var label = Root["Name"] as IText;
			label.TextProcessor += Toolbox.StripBracketsWithText;

			// The required level is (id + 1) * 10, so id 0 asks for level 10 and id 2 for level
			// 30.
			Root["Description"].Text = "[5759]Complete level {0} to build this monument!".Localize((id + 1) * 10);

			BuildingInfo.Setup(bluePrint, city, id);
			Setup();

			Root["BtnExit"].Clicked = Close;
		}

		private void Setup()
		{
			var data = The.Progress.GetCityData(city);
			// All four costs must be met, and gems come from the player's global progress rather
			// than the city's data.
			isBuildingAllowed = data.TechResources >= desc.CostTech && data.ScienceResources >= desc.CostScience && data.ArtResources >= desc.CostArt && The.Progress.GemsResources >= desc.CostGems;
			// Only nonzero costs take a slot, and slots are filled consecutively, so Science 5 and
			// Art 3 with no Tech cost fill Res1 and Res2 and play "Need2Res".
			int numRes = 0;
			if (desc.CostTech > 0)
			{
				numRes++;
				SetupResourceSlot(Root[$"Res{numRes}"], "Tech", desc.CostTech, desc.CostTech <= data.TechResources);
			}
			if (desc.CostScience > 0)
			{
				numRes++;
				SetupResourceSlot(Root[$"Res{numRes}"], "Science", desc.CostScience, desc.CostScience <= data.ScienceResources);
			}
			if (desc.CostArt > 0)
			{
				numRes++;
				SetupResourceSlot(Root[$"Res{numRes}"], "Art", desc.CostArt, desc.CostArt <= data.ArtResources);
			}
			if (desc.CostGems > 0)
			{
				numRes++;
				SetupResourceSlot(Root[$"Res{numRes}"], "GreenGem", desc.CostGems, desc.CostGems <= The.Progress.GemsResources);
			}
			if (numRes > 0)
			{
				Root["PriceGroup"].Visible = true;
				Root["PriceGroup"].RunAnimation($"Need{numRes}Res");
			}
			else
				Root["PriceGroup"].Visible = false;
			// The window state depends only on the combined check, while each slot's state was set
			// above from its own cost.
			Root["Window"].RunAnimation(isBuildingAllowed ? "Def" : "NotEnoughResources");
		}

		private void SetupResourceSlot(Widget slot, string res, int value, bool enough)
		{
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize();
			slot.RunAnimation(enough ? "Def" : "NotEnoughResources");
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
