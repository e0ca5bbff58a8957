/*
 * Plays a full-screen transition scene over the world once a supplied task has finished. The
 * constructor schedules Initialize on the world's tasks. Initialize waits for that task, switches
 * the previous screen's parent frame to a render target, loads and centers the scene, and confines
 * input to its centered group. Callers wait through WaitInitializationTask and then call Start.
 * When the group's animation stops, Completed releases input, fires Finished, unlinks the scene
 * and drops the orientation handler. The subclasses only choose a scene path and, for some, the
 * group name or fixed rotation.
 */
using System;
using Lime;
using System.Collections.Generic;

namespace Match
{
	public class Transition
	{
		private Frame transitionFrame;
		private Widget screenImage;
		private Widget centeredGroup;
		private bool fixedRotation;
		private Image mask;
		private string scenePath;
		private Frame previousScreenFrame;
		private string centeredGroupName;
		private Task initializationTask;
		private IEnumerator<object> taskToWaitBeforeTransit;
		/// <summary>
		/// Invoked in Completed after the input scope is released but before the transition frame
		/// is unlinked.
		/// </summary>
		public Action Finished;

		public Transition(string scenePath, Frame previousScreenFrame, IEnumerator<object> taskToWaitBeforeTransit, string centeredGroupName = "CenteredGroup", bool fixedRotation = false)
		{
			this.scenePath = scenePath;
			this.fixedRotation = fixedRotation;
			this.previousScreenFrame = previousScreenFrame;
			this.centeredGroupName = centeredGroupName;
			this.taskToWaitBeforeTransit = taskToWaitBeforeTransit;
			// Loading starts at construction. The task is kept so WaitInitializationTask can poll
			// it.
			initializationTask = The.World.Tasks.Add(Initialize);
		}

		public IEnumerator<object> WaitInitializationTask()
		{
			// With no initialization task scheduled there is nothing to wait for.
			if (initializationTask == null) yield break;
			yield return Task.WaitWhile(() => !initializationTask.Completed);
		}

		IEnumerator<object> Initialize()
		{
			// Nothing touches the previous screen or loads the scene until the supplied task, such
			// as a map initialization, has run to its end.
			yield return taskToWaitBeforeTransit;

			// Each direct child of the previous screen gets that frame's layer.
			foreach (var node in previousScreenFrame.Nodes)
			{
				node.Layer = previousScreenFrame.Layer;
			}
			((Frame)previousScreenFrame.Parent).RenderTarget = RenderTarget.D;
			transitionFrame = (Frame)Node.Load(scenePath);
			transitionFrame.Layer = 22;
			// centeredGroupName defaults to "CenteredGroup"; subclasses such as PlaneTransition
			// pass "Plane".
			centeredGroup = transitionFrame[centeredGroupName];
			screenImage = transitionFrame["ScreenImage"];
			// The ?. lets scenes without a WorldContainer node skip the removal.
			transitionFrame.TryFindNode("WorldContainer")?.Unlink();
			transitionFrame.PushToNode(The.World);
			transitionFrame.CenterOnParent();
			(centeredGroup as Frame).Input.RestrictScope();
			mask = centeredGroup.Find<Image>("Mask_Open_GM");
			if (mask != null)
			{
				// For example, a world 2732 wide gives a factor of 2 and doubles the mask. Worlds
				// no larger than 1366 in both sides leave it unscaled.
				float scaleFactor = Mathf.Max(The.World.Width, The.World.Height) / 1366f;
				if (scaleFactor >= 1)
				{
					mask.Scale *= scaleFactor;
				}
			}
			// Unsubscribed in Completed; the immediate call applies rotation, centering and size
			// once before the first frame.
			The.Application.OrientationChanged += UpdateLayout;
			UpdateLayout();
			yield return null;
		}

		public void Start()
		{
			// Relies on Initialize having set centeredGroup, so call it only after
			// WaitInitializationTask finishes.
			centeredGroup.RunAnimation("Start");
			// Completed runs when the Start animation stops and the group raises AnimationStopped.
			centeredGroup.AnimationStopped += Completed;
		}

		void Completed()
		{
			(centeredGroup as Frame).Input.DerestrictScope();
			Finished.SafeInvoke();
			// Unlinking removes the transition scene from the world once callers have been
			// notified.
			transitionFrame.Unlink();
			The.Application.OrientationChanged -= UpdateLayout;
		}


		private void UpdateLayout()
		{
			// With fixedRotation in portrait, the group turns -90 and the screen image +90.
			// Landscape resets both to 0.
			if (fixedRotation)
			{
				centeredGroup.Rotation = The.Application.IsPortraitOrientation ? -90 : 0;
				screenImage.Rotation = The.Application.IsPortraitOrientation ? 90 : 0;
			}
			// Centering happens only while the frame is attached to a parent.
			if (transitionFrame.Parent != null)
			{
				transitionFrame.CenterOnParent();
			}
			// The screen image is resized to the world on every layout pass, including after
			// orientation changes.
			screenImage.Size = The.World.Size;
		}
	}

	#region Single planet transitions

	/// <summary>
	/// Uses the "Plane" group with fixedRotation, so UpdateLayout counter-rotates it in portrait.
	/// </summary>
	public class PlaneTransition : Transition
	{
		public PlaneTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base(@"Game/Levels/SydneyNew/Transition", previousScreen, globalMapInitializationTask, centeredGroupName: "Plane", fixedRotation: true)
		{
		}
	}

	/// <summary>
	/// Uses the "Plane" group but keeps the default unfixed rotation.
	/// </summary>
	public class ShuttleTransition : Transition
	{
		public ShuttleTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base(@"Game/Levels/Tokyo/Transition", previousScreen, globalMapInitializationTask, centeredGroupName: "Plane")
		{
		}
	}

	public class VanTransition : Transition
	{
		/// <summary>
		/// CityExtensions.UseNewSanFrancisco selects which of two scene paths is loaded.
		/// </summary>
		public VanTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base(CityExtensions.UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/Transition" : "Game/Levels/SanFrancisco/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class ShipTransition : Transition
	{
		public ShipTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/NewYork/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class TrainTransition : Transition
	{
		public TrainTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Paris/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class SubmarineTransition : Transition
	{
		public SubmarineTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/London/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class ChariotTransition : Transition
	{
		public ChariotTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Rome/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class BaloonTransition : Transition
	{
		public BaloonTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Berlin/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class ShipNewOrleansTransition : Transition
	{
		public ShipNewOrleansTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/NewOrleans/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class CabelCarTransition : Transition
	{
		public CabelCarTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Barcelona/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class ChinaBoatTransition : Transition
	{
		public ChinaBoatTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/ShanghaiTrue/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class LAShipTransition : Transition
	{
		public LAShipTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/LosAngeles/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class SeoulAirshipTransition : Transition
	{
		public SeoulAirshipTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Seoul/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class HavanaShipTransition : Transition
	{
		public HavanaShipTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Havana/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class RioTransition : Transition
	{
		public RioTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/RioDeJaneiro/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class SaintPetersburgTransition : Transition
	{
		public SaintPetersburgTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/stPetersburg/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class MexicoCityTransition : Transition
	{
		public MexicoCityTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/MexicoCity/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class CapeTownTransition : Transition
	{
		public CapeTownTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/CapeTown/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	public class KualaLumpurTransition : Transition
	{
		public KualaLumpurTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Kuala_Lumpur/Transition", previousScreen, globalMapInitializationTask)
		{}
	}

	public class TokyoNewTransition : Transition
	{
		public TokyoNewTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/TokyoNew/Transition", previousScreen, globalMapInitializationTask)
		{}
	}

	public class BasicTransition : Transition
	{
		/// <summary>
		/// Builds the path from the city's Id(); an Id of "Oslo" gives
		/// "Game/Levels/Oslo/Transition".
		/// </summary>
		private static string GetScenePath(City city) => $"Game/Levels/{city.Id()}/Transition";

		public BasicTransition(City city, Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base(GetScenePath(city), previousScreen, globalMapInitializationTask)
		{}
	}


	public class EverestTransition : Transition
	{
		public EverestTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base("Game/Levels/Everest/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	/// <summary>
	/// Unlike the city transitions, this scene is loaded from the PuzzleEventCommon folder instead
	/// of Game/Levels.
	/// </summary>
	public class PuzzleTransition : Transition
	{
		public PuzzleTransition(Frame previousScreen, IEnumerator<object> globalMapInitializationTask)
			: base(@"Game/PuzzleEventCommon/Transition", previousScreen, globalMapInitializationTask)
		{
		}
	}

	#endregion
}
