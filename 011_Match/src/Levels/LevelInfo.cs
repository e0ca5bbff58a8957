using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Match.Source.Game;

namespace Match
{
	/// <summary>
	/// One level (or one board of a multi-board level) as read from a levels text file.
	/// File format: each level starts with a line "Level"; a line "Next" starts a further board of
	/// the same level. Then "name: value" lines set the public int, bool and string fields of that
	/// name, plus "StatisticsKey: guid", "marbleGoals: n n n n n n n n" and
	/// "spawnWeights: ..."; a line "Board:" is followed by the board text (as Board.Load reads it)
	/// up to a line "End". Lines starting with "#" and unknown names are skipped.
	/// </summary>
	public class LevelInfo
	{
		public class MarbleGoals
		{
			public int[] Goals = new int[8];
		}

		// Marble1..3 are the resources (tech, art, science); the others are plain marbles.
		const string ItemChars = "12345678àáâ";

		public int turnLimit, timeLimit, scoreGoal, displayScoreGoal, scoreMultiplier = 1, randomSeed, difficulty, hiddenUI, failCount;
		public int scienceGoal, engineeringGoal, aestheticsGoal, scienceLevel, engineeringLevel, aestheticsLevel, scienceReward, techReward, artReward;
		public int destroyTrashGoal, lineBombGoal, areaBombGoal, iceBreakGoal, lightningGoal, blockerBombGoal, blockerBombCapacity;
		public int BakingMoldGoal, StickerGoal, ObstacleGoal, GeneratorGoal;
		public int trashPeriod, stones, stoneInterval, blockerBombs, blockerBombInterval, extraMovesBombs, extraMovesBombInterval, extraMovesBombMoves, tornados;
		public int softTransitionToNextBoard, showPrevScoremeter, DefaultLevelHelper, MaxLevelHelper;
		public bool desertGoal, scoreGoalDisabled, isHard, isKeyTier, isOptional, isSecondary, noMusic, cellBreakAnimationOnLevelGoals, isSurpriseRewardCandidate, ShufflePredefindedMarblesDisabled, IsTutorialLevel;
		public string items, board, extraAnimation, secretaryOverride, successMessage, goalTextOverride, tutorials1, tutorials2, powerUp, FileName;
		public int Hash;
		public MarbleGoals marbleGoals = new MarbleGoals();
		public Dictionary<ItemKind, int> CustomSpawnWeights;
		public List<LevelInfo> branch;
		public LevelInfoReplacement infoReplacement;
		public virtual Guid StatisticsKey { get; set; }
		readonly List<LevelInfo> nextBoards = new List<LevelInfo>();
		LevelInfo original;

		public LevelInfo() { }

		public LevelInfo(Guid statisticsKey)
		{
			StatisticsKey = statisticsKey;
		}

		public bool IsHard => isHard;
		public string ActualItems => infoReplacement?.Items ?? items;
		public string ActualBoard => infoReplacement?.Board ?? board;
		public bool HasTechResource => ContainsMarble(ItemKind.Marble1);
		public bool HasArtResource => ContainsMarble(ItemKind.Marble2);
		public bool HasScienceResource => ContainsMarble(ItemKind.Marble3);
		public bool MarbleGoalIsReplaced => infoReplacement != null && infoReplacement.ItemReplacements.Keys.Any(k => k >= ItemKind.Marble4 && (original ?? this).marbleGoals.Goals[(int)k - 3] > 0);

		public LevelInfo[] GetAllBoards() => new[] { this }.Concat(nextBoards).ToArray();

		public PowerUpType? GetPowerUp() => Enum.TryParse(powerUp, out PowerUpType p) ? p : null;

		public bool ContainsMarble(ItemKind kind) => (ActualItems ?? "").Any(c => CharToItem(c) == kind);

		public List<ItemKind> GetResourcesKinds() => new[] { ItemKind.Marble1, ItemKind.Marble2, ItemKind.Marble3 }.Where(ContainsMarble).ToList();

		public bool IsMarbleReplacement(ItemKind kind) => infoReplacement != null && infoReplacement.ItemReplacements.ContainsValue(kind);

		public static ItemKind CharToItem(char c)
		{
			int i = ItemChars.IndexOf(c);
			return i < 0 ? ItemKind.None : (ItemKind)i;
		}

		static char ItemToChar(ItemKind kind) => ItemChars[(int)kind];

		/// <summary>
		/// Puts each wanted kind into the items in place of a resource (with resources set) or of a
		/// plain marble not wanted; the goal of the replaced marble moves to the new one.
		/// RestoreOriginalInfo undoes it.
		/// </summary>
		public void ReplaceMarbles(List<ItemKind> kinds, bool resources = false)
		{
			Snapshot();
			infoReplacement ??= new LevelInfoReplacement { Items = items, Board = board };
			var r = infoReplacement;
			foreach (var kind in kinds.Where(k => !ContainsMarble(k))) {
				var from = r.Items.Select(CharToItem).Where(k => k != ItemKind.None && !kinds.Contains(k) && (k < ItemKind.Marble4) == resources).LastOrDefault(ItemKind.None);
				if (from == ItemKind.None) {
					continue;
				}
				r.Items = r.Items.Replace(ItemToChar(from), ItemToChar(kind));
				r.ItemReplacements[from] = kind;
				if (from >= ItemKind.Marble4 && kind >= ItemKind.Marble4) {
					marbleGoals.Goals[(int)kind - 3] = marbleGoals.Goals[(int)from - 3];
					marbleGoals.Goals[(int)from - 3] = 0;
				}
			}
			r.Goals = marbleGoals;
		}

		public void SetResourceGoalsToZero()
		{
			Snapshot();
			scienceGoal = engineeringGoal = aestheticsGoal = 0;
		}

		public void RestoreOriginalInfo()
		{
			if (original != null) {
				marbleGoals = original.marbleGoals;
				scienceGoal = original.scienceGoal;
				engineeringGoal = original.engineeringGoal;
				aestheticsGoal = original.aestheticsGoal;
			}
			original = null;
			infoReplacement = null;
		}

		void Snapshot()
		{
			if (original == null) {
				original = (LevelInfo)MemberwiseClone();
				marbleGoals = new MarbleGoals { Goals = (int[])marbleGoals.Goals.Clone() };
			}
		}

		/// <summary>
		/// Resources give way to unused plain marbles for good, and their goals are dropped.
		/// </summary>
		public void ConvertResourcesToMarbles()
		{
			foreach (var res in GetResourcesKinds()) {
				var kind = "45678àáâ".Select(CharToItem).FirstOrDefault(k => !ContainsMarble(k), ItemKind.None);
				if (kind != ItemKind.None) {
					items = items.Replace(ItemToChar(res), ItemToChar(kind));
				}
			}
			scienceGoal = engineeringGoal = aestheticsGoal = 0;
		}

		public virtual void OnSave() { }

		/// <summary>
		/// Moves the levels that follow a main level in file order into its branch: branches maps
		/// the main level's index (after expansion) to its branch length. Every tier expands alike.
		/// </summary>
		public static List<LevelInfo> ExpandBranches(List<LevelInfo> levels, Dictionary<int, int> branches, bool otherTier)
		{
			var result = new List<LevelInfo>();
			for (int i = 0; i < levels.Count; i++) {
				var level = levels[i];
				result.Add(level);
				if (branches.TryGetValue(result.Count - 1, out int count)) {
					level.branch = levels.Skip(i + 1).Take(count).ToList();
					i += count;
				}
			}
			return result;
		}

		public static bool ReadIntAttribute(string line, string name, ref int value)
		{
			if (!line.StartsWith(name) || !int.TryParse(line.Substring(name.Length).Trim(), out int v)) {
				return false;
			}
			value = v;
			return true;
		}

		public static bool ReadTimeAttribute(string line, string name, ref int time)
		{
			if (!line.StartsWith(name) || !Toolbox.TryParseTime(line.Substring(name.Length).Trim(), out int t)) {
				return false;
			}
			time = t;
			return true;
		}

		public static bool ReadEnumAttribute<T>(string line, string name, ref T value) where T : struct
		{
			if (!line.StartsWith(name) || !Enum.TryParse(line.Substring(name.Length).Trim(), out T v)) {
				return false;
			}
			value = v;
			return true;
		}

		// Spawn weights read "1:5,2:3" (item char, weight); a spawn order reads its item chars,
		// with a trailing "*" when it loops.
		public static string SpawnWeightsToString(Dictionary<ItemKind, int> weights) =>
			string.Join(",", weights.Select(w => $"{ItemToChar(w.Key)}:{w.Value}"));

		public static Dictionary<ItemKind, int> SpawnWeightsFromString(string s) =>
			s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':')).ToDictionary(p => CharToItem(p[0].Trim()[0]), p => int.Parse(p[1]));

		public static string SpawnOrderToString(SpawnOrder order) =>
			new string(order.Select(i => ItemToChar(i.kind)).ToArray()) + (order.Loop ? "*" : "");

		public static SpawnOrder SpawnOrderFromString(string s)
		{
			var order = new SpawnOrder { Loop = s.EndsWith("*") };
			foreach (var c in s.TrimEnd('*')) {
				order.Add(new Item { kind = CharToItem(c) });
			}
			return order;
		}

		public static IEnumerable<LevelInfo> LoadLevels(string text) => LoadLevels(new StringReader(text));

		public static IEnumerable<LevelInfo> LoadLevels(Stream stream) => LoadLevels(new StreamReader(stream));

		static IEnumerable<LevelInfo> LoadLevels(TextReader reader)
		{
			LevelInfo level = null, current = null;
			var text = new StringBuilder();
			string line;
			while ((line = reader.ReadLine()) != null) {
				line = line.TrimEnd('\r');
				if (line == "Level" || line == "Next" && level != null) {
					if (line == "Level" && level != null) {
						yield return level.Hashed(text);
					}
					current = new LevelInfo();
					if (line == "Level") {
						level = current;
					} else {
						level.nextBoards.Add(current);
					}
				} else if (current != null && line == "Board:") {
					var b = new StringBuilder();
					while ((line = reader.ReadLine()) != null && line.TrimEnd('\r') != "End") {
						b.Append(line.TrimEnd('\r')).Append('\n');
					}
					current.board = b.ToString();
					text.Append(current.board);
				} else if (current != null && !line.StartsWith("#")) {
					current.ReadField(line);
				}
				text.Append(line).Append('\n');
			}
			if (level != null) {
				yield return level.Hashed(text);
			}
		}

		LevelInfo Hashed(StringBuilder text)
		{
			uint h = 2166136261;
			foreach (var c in text.ToString()) {
				h = (h ^ c) * 16777619;
			}
			foreach (var b in GetAllBoards()) {
				b.Hash = (int)h;
			}
			text.Clear();
			return this;
		}

		static FieldInfo[] Fields => typeof(LevelInfo).GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.FieldType == typeof(int) || f.FieldType == typeof(bool) || f.FieldType == typeof(string)).ToArray();

		void ReadField(string line)
		{
			int colon = line.IndexOf(':');
			if (colon < 0) {
				return;
			}
			string name = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
			if (name == "StatisticsKey") {
				StatisticsKey = Guid.Parse(value);
			} else if (name == "marbleGoals") {
				marbleGoals.Goals = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Concat(new int[8]).Take(8).ToArray();
			} else if (name == "spawnWeights") {
				CustomSpawnWeights = SpawnWeightsFromString(value);
			} else if (Fields.FirstOrDefault(f => f.Name == name) is FieldInfo f) {
				f.SetValue(this, f.FieldType == typeof(string) ? value : f.FieldType == typeof(int) ? int.Parse(value) : bool.Parse(value));
			}
		}

		/// <summary>
		/// Writes the levels in the format LoadLevels reads, branch levels right after their main
		/// level; idMap gets each level's index in the list to its index in the file.
		/// </summary>
		public static void SaveLevels(List<LevelInfo> levels, Dictionary<int, int> idMap, TextWriter writer)
		{
			int n = 0;
			for (int i = 0; i < levels.Count; i++) {
				idMap[i] = n;
				foreach (var level in new[] { levels[i] }.Concat(levels[i].branch ?? new List<LevelInfo>())) {
					n++;
					var boards = level.GetAllBoards();
					for (int j = 0; j < boards.Length; j++) {
						boards[j].OnSave();
						writer.WriteLine(j == 0 ? "Level" : "Next");
						boards[j].Write(writer);
					}
				}
			}
		}

		void Write(TextWriter writer)
		{
			if (StatisticsKey != Guid.Empty) {
				writer.WriteLine($"StatisticsKey: {StatisticsKey}");
			}
			if (marbleGoals.Goals.Any(g => g != 0)) {
				writer.WriteLine($"marbleGoals: {string.Join(" ", marbleGoals.Goals)}");
			}
			if (CustomSpawnWeights != null) {
				writer.WriteLine($"spawnWeights: {SpawnWeightsToString(CustomSpawnWeights)}");
			}
			foreach (var f in Fields.Where(f => f.Name != "board" && f.Name != "FileName" && f.Name != "Hash")) {
				var v = f.GetValue(this);
				if (v != null && !v.Equals(0) && !v.Equals(false)) {
					writer.WriteLine($"{f.Name}: {v}");
				}
			}
			if (board != null) {
				writer.WriteLine("Board:");
				writer.Write(board.Replace("\r", ""));
				writer.WriteLine("End");
			}
		}
	}
}
