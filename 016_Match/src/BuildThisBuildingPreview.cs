/*
 * Shows a preview of a key building: the blueprint animators and markers are copied in from the
 * Shell/BuildThisBuilding scene, the name and description are set, and the costs are laid out
 * against the city's stock. The constructor does everything once, in order, so BuildingInfo.Setup
 * fills the blueprint before Setup lays out the prices. The exit button and the back button both
 * close the dialog.
 */
using Lime;
using System;

namespace Match
{
	public class BuildThisBuildingPreview : Dialog
	{
		public BuildThisBuildingPreview(City city, int id, KeyBuildingDesc desc) : base("Shell/BuildThisBuildingPreview", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.city = city;
			this.desc = desc;

			var preview = Root["BluePrint"];
			// That scene is loaded only to borrow its BluePrint animators and markers; nodes are
			// matched by Id, and preview nodes with no match keep their own animators.
			var blueprint = new Frame("Shell/BuildThisBuilding")["BluePrint"];
			foreach (var node in blueprint.Nodes)
			{
				Node previewNode = preview.TryFindNode(node.Id);
				if (previewNode != null)
				{
					// The node's existing animators are replaced, not merged, with clones of the
					// blueprint node's.
					previewNode.Animators = new AnimatorCollection(previewNode, node.Animators.Count);
					foreach (var animator in node.Animators)
						previewNode.Animators.Add(animator.Clone());
				}
			}
			preview.Markers.Capacity = blueprint.Markers.Count;
			foreach (var marker in blueprint.Markers)
				preview.Markers.Add(marker);

			(Root["Name"] as IText).TextProcessor += Toolbox.StripBracketsWithText;
			// The required level is (id + 1) * 10, so id 0 asks for level 10 and id 2 for level
			// 30.
			Root["Description"].Text = "[5759]Complete level {0} to build this monument!".Localize((id + 1) * 10);

			BuildingInfo.Setup(preview, city, id);
			this.Setup();

			this.Root["BtnExit"].Clicked = new Action(base.Close);
		}

		private void Setup()
		{
			var cd = The.Progress.GetCityData(city);
			// Every cost must be covered; gems are checked against global progress, the other
			// three against this city's data.
			isBuildingAllowed = (cd.TechResources >= desc.CostTech) && (cd.ScienceResources >= desc.CostScience) && (cd.ArtResources >= desc.CostArt) && !(The.Progress.GemsResources < desc.CostGems);

			// Non-zero costs fill Res1, Res2 and so on in order, so a price of only Art and gems
			// puts Art in Res1 and gems in Res2, and PriceGroup plays Need2Res.
			int idx = 0;
			if (desc.CostTech > 0)
			{
				++idx;
				SetupResourceSlot(Root[("Res" + idx)], "Tech", desc.CostTech, desc.CostTech <= cd.TechResources);
			}
			if (desc.CostScience > 0)
			{
				++idx;
				SetupResourceSlot(Root[("Res" + idx)], "Science", desc.CostScience, desc.CostScience <= cd.ScienceResources);
			}
			if (desc.CostArt > 0)
			{
				++idx;
				SetupResourceSlot(Root[("Res" + idx)], "Art", desc.CostArt, desc.CostArt <= cd.ArtResources);
			}
			if (desc.CostGems > 0)
			{
				++idx;
				SetupResourceSlot(Root[("Res" + idx)], "GreenGem", desc.CostGems, desc.CostGems <= The.Progress.GemsResources);
			}

			if (idx > 0)
			{
				Root["PriceGroup"].Visible = true;
				Root["PriceGroup"].RunAnimation("Need" + idx + "Res");
			}
			else
			{
				Root["PriceGroup"].Visible = false;
			}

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
			this.Close();
			return true;
		}

		private City city;
		private bool isBuildingAllowed;
		private KeyBuildingDesc desc;
	}
}
