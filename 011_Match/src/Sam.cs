/*
 * Switches costumes and animations on copies of the Shell/Sam scene by toggling which skin widgets
 * are visible. A static constructor scans the scene template once and records index paths to each
 * skin's widgets. Apply and ApplySubSkin replay these paths on every live root, so each root must
 * keep the template's child layout. Skin values above 1000 are sub-skins drawn over a main skin,
 * and their visibility lists are built once per pair and cached. ForcedSkin, when set, overrides
 * any requested skin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public static class SamExt
	{
		/// <summary>
		/// Adds the node's index in its parent, then the parent's index, and so on upward, stopping
		/// at the first node that has a parent but a blank Id, or whose Id is "RootScene". That
		/// node's own index is not added. The list is deepest index first, so callers walk it from
		/// the end. Example: a node at index 2 under a widget at index 0 under such a stopping node
		/// yields [2, 0].
		/// </summary>
		public static List<int> CalcNodeIndex(this Node node)
		{
			List<int> result = new List<int>();
			for (Node i = node; i != null; i = i.Parent) {
				if (string.IsNullOrWhiteSpace(i.Id) && i.Parent != null || i.Id == "RootScene") {
					break;
				}
				result.Add(i.Parent.Nodes.IndexOf(i));
			}
			return result;
		}

		public static void Clip(this Widget root) => Sam.Clip(root);

		public static Sam ApplySkin(this Widget root, Sam.Skin skin, Sam.Animation defaultAnimation) => Sam.ApplySkin(root, skin, defaultAnimation);
	}

	public class Sam
	{
		/// <summary>
		/// Values above 1000 are sub-skins whose main skin is the value divided by 1000.
		/// EverestHard (4001) and SkiValley (4002) sit on Everest (4), while Intro (3001),
		/// ComicCon, StarterPack and HardLevel sit on Default (3).
		/// </summary>
		public enum Skin
		{
			Intro = 3001,
			Auto = 2,
			Default,
			Everest,
			Tiger,
			Marathon,
			Transilvania,
			Mexico,
			Christmas,
			EverestHard = 4001,
			SweetHeart = 10,
			Warrior,
			SkiValley = 4002,
			Vegas = 12,
			Reef,
			MotherDay,
			BBQ,
			SpaceCamp,
			Birthday,
			ComicCon = 3002,
			Transilvania02 = 18,
			BuildingRush,
			NewYearParty,
			StarterPack = 3003,
			HardLevel = 3004,
			CommunityGoal = 21
		}

		/// <summary>
		/// Animations description:
		/// 
		/// Idle - regular looking around
		/// Idle (smiling)
		/// Greeting - waving hand. Friendly. Used in the cut-scenes when appears for the first time.
		/// Waving - not friendly greeting waving hand. Progress bar reward land.
		/// Happy - turning around in air (gets his bow tie out, now visible?). Happiness for getting a star.
		/// Confused - Used in the cut scenes to show the unhappy stuff happening. Difficult level greet
		/// Happy (jump) - jumping up in the air and waving. Celebration after winning the cut-scene
		/// </summary>
		public enum Animation
		{
			Static,
			Idle,
			IdleSmiling,
			Greeting,
			Waving,
			Happy,
			Confused,
			HappyJump,
			TakingPhoto,
			Tabletina,
			FastTapping,
			Gift,
			WarriorTransition,
			WarriorPreLevel1, // For FacebookWarriorExplanationIntro
			WarriorPreLevel2, // For Hard lvl
			WarriorPreLevel3, // For Warrior lvl
			WarriorWin, // Super Happy
			WarriorLose, // Super Confused
		}

		public static bool WarrirSkinEnabled = true;

		/// <summary>
		/// Maps animations to clip names that differ from the enum names; any animation without an
		/// entry is run under its enum name.
		/// </summary>
		static Dictionary<Animation, string> customAnimationNameMap = new Dictionary<Animation, string>() {
			{ Animation.Static,             "Def" },
			{ Animation.Idle,               "Idle01" },
			{ Animation.Greeting,           "Waving01" },
			{ Animation.Waving,             "Waving02" },
			{ Animation.Happy,              "Happy01" },
			{ Animation.HappyJump,          "Happy02" },
			{ Animation.Confused,           "Confus" },
			{ Animation.TakingPhoto,        "Camera" },
			{ Animation.WarriorPreLevel1,   "HardGoals01" },
			{ Animation.WarriorPreLevel2,   "HardGoals02" },
			{ Animation.WarriorPreLevel3,   "HardGoals03" },
			{ Animation.WarriorWin,         "HardWin01" },
			{ Animation.WarriorLose,        "HardLose01" },
			{ Animation.FastTapping,        "TabletFast" },
			{ Animation.WarriorTransition,  "HardTrans" },
		};

		static Dictionary<Skin, string> customSkinAnimationNameMap = new Dictionary<Skin, string>();

		/// <summary>
		/// The listed skins need the downloadable skin bundle to be installed; every other skin
		/// counts as present.
		/// </summary>
		public static bool IsSkinAvailable(Sam.Skin skin)
		{
			switch (skin) {
			case global::Match.Sam.Skin.Tiger:
			case global::Match.Sam.Skin.Transilvania:
			case global::Match.Sam.Skin.Mexico:
			case global::Match.Sam.Skin.Christmas:
			case global::Match.Sam.Skin.SweetHeart:
			case global::Match.Sam.Skin.Warrior:
			case global::Match.Sam.Skin.Vegas:
			case global::Match.Sam.Skin.MotherDay:
			case global::Match.Sam.Skin.BBQ:
			case global::Match.Sam.Skin.SpaceCamp:
			case global::Match.Sam.Skin.BuildingRush:
			case global::Match.Sam.Skin.NewYearParty:
			case global::Match.Sam.Skin.HardLevel:
				return DLCBundles.Skins.Installed;
			default: return true;
			}
		}

		/// <summary>
		/// When set, Apply uses this skin instead of the one it was asked for. Push and Pop save
		/// and restore it, so calls must be paired; popping an empty stack throws.
		/// </summary>
		public static Skin? ForcedSkin = null;
		static Stack<Skin?> forcedSkinStack = new Stack<Skin?>();

		public static void PushForcedSkin()
		{
			forcedSkinStack.Push(ForcedSkin);
		}

		public static void PopForcedSkin()
		{
			ForcedSkin = forcedSkinStack.Pop();
		}

		/// <summary>
		/// Visibility for one widget, addressed by an index path in the format that CalcNodeIndex
		/// produces.
		/// </summary>
		private struct State
		{
			public readonly List<int> Path;
			public readonly bool Visible; 
			public State(List<int> path, bool visible)
			{
				Path = path;
				Visible = visible;
			}
			/// <summary>
			/// Paths are compared element by element; a null path on either side makes == false and
			/// != true, so a default State matches nothing.
			/// </summary>
			public static bool operator ==(State state, State state2)
			{
				if (state.Path == null || state2.Path == null)
					return false;

				return state.Path.SequenceEqual(state2.Path) && state.Visible == state2.Visible;
			}
			public static bool operator !=(State state, State state2)
			{
				if (state.Path == null || state2.Path == null)
					return true;

				return !state.Path.SequenceEqual(state2.Path) || state.Visible != state2.Visible;
			}
		}

		/// <summary>
		/// Links one skin to the index path of one of its widgets inside the Shell/Sam template.
		/// </summary>
		struct Pair
		{
			public readonly Skin Skin;
			public readonly List<int> Path;
			public Pair(Skin skin, List<int> path)
			{
				Skin = skin;
				Path = path;
			}
		}

		/// <summary>
		/// Keyed by (sub-skin, main skin); ApplySubSkin builds an entry on first use and reuses it
		/// on later calls with the same pair.
		/// </summary>
		static Dictionary<Tuple<Skin, Skin>, List<State>> subSkinPathsCache = new Dictionary<Tuple<Skin, Skin>, List<State>>();

		private static Pair[] skinPathsCache;

		private Widget[] roots;

		static Sam()
		{
			List<Pair> pairs = new List<Pair>();
			Node rootHierarchy = Node.CreateFromAssetBundle("Shell/Sam");
			foreach (Skin i in Toolbox.GetEnumValues<Skin>()) {
				if (i == Skin.Auto) {
					continue;
				}
				string skinName = GetName(i);
				// The pattern is the skin name, an underscore and any suffix. A skin with no
				// matching widgets only logs a warning and then has nothing to show.
				List<Node> foundSkinNodes = rootHierarchy.FindEx(string.Format(@"{0}_(.*)", skinName));
				if (foundSkinNodes.Count == 0) {
					Logger.Write(LogLevel.Warning, "Couldn't find any nodes for {0} Sam's skin!", skinName);
				}
				foreach (Node node in foundSkinNodes) {
					Widget widget = node as Widget;
					if (widget != null) {
						pairs.Add(new Pair(i, widget.CalcNodeIndex()));
					}
				}
			}
			skinPathsCache = pairs.ToArray();
		}

		static string GetName(Skin skin)
		{
			if (customSkinAnimationNameMap.ContainsKey(skin)) {
				return customSkinAnimationNameMap[skin];
			}

			return skin.ToString();
		}

		static string GetName(Animation anim)
		{
			if (customAnimationNameMap.ContainsKey(anim)) {
				return customAnimationNameMap[anim];
			}

			return anim.ToString();
		}

		/// <summary>
		/// Turns on scissor clipping for each frame found whose Id is exactly ClippingGroup; the
		/// Cast throws if such a node is not a Frame.
		/// </summary>
		public static void Clip(Widget root)
		{
			foreach (Frame frame in root.FindEx("ClippingGroup").Where(n => n.Id == "ClippingGroup").Cast<Frame>()) {
				frame.ClipChildren = ClipMethod.ScissorTest;
			}
		}

		/// <summary>
		/// With root set, every widget found whose ContentsPath ends with Shell/Sam becomes a
		/// target, so one call drives all embedded copies. Otherwise only the given widget is
		/// driven. A null widget throws at once.
		/// </summary>
		public Sam(Widget widget, bool root = false)
		{
			if (widget == null) {
				throw new NullReferenceException();
			}

			if (root) {
				roots = widget.FindEx(n => n.ContentsPath != null && n.ContentsPath.EndsWith("Shell/Sam")).Cast<Widget>().ToArray();
			} else {
				roots = new Widget[] { widget };
			}
		}

		public static Sam ApplySkin(Widget root, Skin skin = Skin.Auto, Animation defaultAnimation = Animation.Static)
		{
			Sam sam = new Sam(root, true);
			sam.Apply(skin);
			sam.Animate(defaultAnimation);
			return sam;
		}

		/// <summary>
		/// Converts by numeric value, so the two enums must keep matching numbers.
		/// </summary>
		public static Sam ApplySkin(Widget root, global::TravelMatch.Types.Sam.SamSkin skin, Animation defaultAnimation = Animation.Static) => ApplySkin(root, (Skin)skin, defaultAnimation);

		public static Sam ApplySubSkin(Widget root, Skin subSkin, Skin mainSkin = Skin.Default)
		{
			Sam sam = new Sam(root, true);
			sam.ApplySubSkin(subSkin, mainSkin);
			return sam;
		}

		public void ShowCamera()
		{
			foreach (var root in roots) {
				root["CameraMesh"].Visible = true;
				root["CameraBlink"].Visible = true;
			}
		}

		public void Animate(Animation anim)
		{
			Animate(GetName(anim));
		}

		public void Animate(string name)
		{
			foreach (var root in roots) {
				root.TryRunAnimation(name);
			}
		}

		/// <summary>
		/// Plays the first animation, then starts the rest of the list when it stops. Each handler
		/// removes itself when it fires and continues the sequence on its own root only.
		/// </summary>
		public void Animate(IList<Animation> animationSequence)
		{
			// The last handler in a chain passes an empty list, which ends the sequence here.
			if (animationSequence.Count == 0) {
				return;
			}
			foreach (var root in roots) {
				System.Action handler = null;
				handler = () => {
					root.AnimationStopped -= handler;
					new Sam(root).Animate(animationSequence.Skip(1).ToList());
				};
				root.TryRunAnimation(GetName(animationSequence[0]));
				root.AnimationStopped += handler;
			}
		}

		/// <summary>
		/// Apply skin
		/// </summary>
		public void Apply(Skin skin)
		{
			// ForcedSkin is applied before Auto is resolved. Auto takes the skin that GetSamSkin
			// returns for a null city.
			if (ForcedSkin.HasValue) {
				skin = ForcedSkin.Value;
			}

			if (skin == Skin.Auto) {
				skin = (Skin)default(City?).GetSamSkin();
			}

			// Available sub-skins are handled entirely by ApplySubSkin; unavailable ones fall
			// through to the availability check below.
			if ((int)skin > 1000 && IsSkinAvailable(skin)) {
				// Example: EverestHard (4001) becomes ApplySubSkin(EverestHard, Everest), because
				// 4001 / 1000 is 4.
				ApplySubSkin(skin, (Skin)(((int)skin) / 1000));
				return;
			}

			if (!IsSkinAvailable(skin)) {
				skin = Skin.Default;
			}

			// Each path is walked from its last index, the child of the root, down to the widget.
			// Only the widgets recorded for the chosen skin stay visible; the widgets of all other
			// skins are hidden.
			for (int i = 0; i < roots.Length; ++i) {
				Widget root = roots[i];
				for (int j = 0; j < skinPathsCache.Length; ++j) {
					Pair pair = skinPathsCache[j];
					Node node = root;
					for (int k = pair.Path.Count - 1; k >= 0; --k) {
						node = node.Nodes[pair.Path[k]];
					}
					(node as Widget).Visible = skin == pair.Skin;
				}
			}
		}

		/// <summary>
		/// On a cache miss, a fresh template is scanned and the widgets of either skin are marked
		/// visible. Each visible main-skin widget is then added again, now hidden when its parent
		/// holds a sub-skin widget with the same suffix. States are applied in list order, so a
		/// later entry for a path overrides an earlier one.
		/// </summary>
		public void ApplySubSkin(Skin sub, Skin main = Skin.Default)
		{
			var key = new Tuple<Skin, Skin>(sub, main);
			List<State> paths;
			if (subSkinPathsCache.ContainsKey(key)) {
				paths = subSkinPathsCache[key];
			} else {
				paths = new List<State>();
				string subName = GetName(sub);
				string mainName = GetName(main);
				List<Widget> widgetsToDelete = new List<Widget>();
				Node rootHierarchy = Node.CreateFromAssetBundle("Shell/Sam");
				for (int i = 0; i < skinPathsCache.Length; ++i) {
					Pair pair = skinPathsCache[i];
					Node node = rootHierarchy;
					for (int j = pair.Path.Count - 1; j >= 0; --j) {
						node = node.Nodes[pair.Path[j]];
					}
					bool visible = sub == pair.Skin || main == pair.Skin;
					Widget widget = node as Widget;
					paths.Add(new State(widget.CalcNodeIndex(), visible));
					if (visible && widget.Id.StartsWith(mainName + "_")) {
						widgetsToDelete.Add(widget);
					}
				}
				for (int i = widgetsToDelete.Count - 1; i >= 0; --i) {
					// Keeps everything after the first underscore. Example: Everest_Left_Arm gives
					// Left_Arm, which is then looked up as EverestHard_Left_Arm among its
					// siblings.
					string wn = string.Join("_", widgetsToDelete[i].Id.Split('_').Skip(1).ToArray());
					string subWidgetId = string.Format("{0}_{1}", subName, wn);
					Node sameNodeInSub = widgetsToDelete[i].Parent.Nodes.FirstOrDefault((n) => n.Id == subWidgetId);
					List<int> path = widgetsToDelete[i].CalcNodeIndex();
					State pathWithVisibleInfo = paths.FirstOrDefault(s => s.Path == path);
					if (pathWithVisibleInfo != default(State)) {
						paths.Remove(pathWithVisibleInfo);
						paths.Add(new State(path, sameNodeInSub == null));
					} else {
						paths.Add(new State(path, sameNodeInSub == null));
					}
				}
				subSkinPathsCache.Add(key, paths);
			}
			foreach (var root in roots) {
				for (int i = 0; i < paths.Count; ++i) {
					State state = paths[i];
					Node node = root;
					for (int j = state.Path.Count - 1; j >= 0; --j) {
						node = node.Nodes[state.Path[j]];
					}
					(node as Widget).Visible = state.Visible;
				}
			}
		}
	}
}
