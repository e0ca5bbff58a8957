using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// Map effect inside an area, backed by an EffectComponent on its root widget and by the effect
	/// model of its owning area.
	/// </summary>
	public class Effect: ICameraZoomable, IEquitableById
	{
		public readonly Widget Root;
		public Area Area {get;private set;}
		/// <summary>
		/// Looked up on each access in the owning area's effect table by Id.
		/// </summary>
		public EconomyManager.EffectModel Model => Area.Model.Effects[Id];
		public string Id => effectComponent.EffectId;
		public string Name => effectComponent.Name;
		public string Description => effectComponent.Description;
		/// <summary>
		/// Area's unique id, a slash, then the effect id, so effects with the same Id in different
		/// areas stay distinct.
		/// </summary>
		public string UniqueId => Area.UniqueId + "/" + Id;
		public TransitionStateAnimation<EffectState> StateAni {get;private set;}
		public Widget FlyResourcesStartWidget => Root;
		public Widget FocusTargetWidget => Root;
		TravelMatch.Types.Components.EffectComponent effectComponent;

		public Effect(Widget root, Area area)
		{
			Root = root;
			Area = area;
			effectComponent = Root.Components.Get<TravelMatch.Types.Components.EffectComponent>();
		}
		
		/// <summary>
		/// Builds the state animation and sets it to Active or Inactive from the model's IsActive
		/// flag; it finishes in one step.
		/// </summary>
		internal IEnumerator<object> InitializeTask()
		{
			StateAni = new TransitionStateAnimation<EffectState>(Root);
			if (Model.IsActive)
				StateAni.SwitchState(EffectState.Active, true);
			else
				StateAni.SwitchState(EffectState.Inactive, true);
			yield break;
		}
		
		public override string ToString() => $"Effect : {UniqueId}";
		/// <summary>
		/// Side panel and What's New scenes are loaded from this directory.
		/// </summary>
		public string GetAssetsDirectory() => Area.Event.GetEffectDirectory(Area.Id, Id);
		public NodeAssetLoader<Widget> GetSidePanelLoader() => new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/SidePanelScene");
		public NodeAssetLoader<Widget> GetWhatsNewLoader() => new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/WhatsNewScene");
		
		public enum EffectState
		{
			Inactive,
			Active,
		}
	}
}
