using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
#if CLIENT
using Match.Board.Types;
#endif

namespace Match.Analytics.Types
{
    public class LevelPlaySummary
    {
        private static readonly string settingsFile;

        const string serverUrl = "http://stats.example/gummydrop_statistics/index.php";



        public static int SummaryCounter = 0;

        static LevelPlaySummary()
        {
            settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "gummydrop-levelplaysummary.xml");
        }

        private LevelPlaySummary()
        {
        }

        public LevelPlaySummary(LevelInfo level)
        {
            if (level == null)
            {
                throw new ArgumentNullException(nameof(level));
            }

            MachineName = "iPhone";
            UserName = "iPhone";
            Level = level;
        }

        private LevelPlaySummary(XElement element)
        {
            var properties = GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(XmlElementAttribute), false).Length > 0);

            PropertyInfo property = null;

            foreach (var propertyNode in element.Elements("field"))
            {
                var nameAttribute = propertyNode.Attribute("name");

                if (nameAttribute != null)
                {
                    if (nameAttribute.Value == "data")
                    {
                        LevelSerialized = propertyNode.Value;
                        Level = LevelInfo.LoadLevels(propertyNode.Value).First();
                    }
                    else
                    {
                        property = null;

                        foreach (var p in properties)
                        {
                            if (((XmlElementAttribute)p.GetCustomAttributes(typeof(XmlElementAttribute), false)[0]).ElementName == nameAttribute.Value)
                            {
                                property = p;
                                break;
                            }
                        }

                        if (property != null)
                        {
                            SetProperty(property, propertyNode.Value);
                        }

                    }
                }
            }
        }

        public static bool IsFileLocked(string filename)
        {
            bool Locked = false;
            try
            {
                using FileStream fs = File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                fs.Close();
            }
            catch (IOException)
            {
                Locked = true;
            }
            return Locked;
        }

        public static void DeleteCurrentStatisticFiles()
        {
            string filename = The.Application.CommandLineFlags.StatisticsFile ?? "statistics.tsv";
            if (File.Exists(filename))
            {
                if (!IsFileLocked(filename))
                {
                    File.Delete(filename);
                }
            }

            filename = "failrates.tsv";
            if (File.Exists(filename))
            {
                if (!IsFileLocked(filename))
                {
                    File.Delete(filename);
                }
            }
        }

        public async Task SaveToTsvFileAsync()
        {
            if (!Enabled)
            {
                return;
            }

            var filename = The.Application.CommandLineFlags.StatisticsFile ?? "statistics.tsv";
            using (var writer = File.AppendText(filename))
            {
                var properties = GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(TsvAttribute), false).Length > 0);

                if (writer.BaseStream.Length == 0)
                {
                    var headers = properties.Select(p => ((TsvAttribute)p.GetCustomAttributes(typeof(TsvAttribute), false)[0]).Name);
                    await writer.WriteLineAsync(String.Join("\t", headers));
                }

                var line = new StringBuilder();

                foreach (var property in properties)
                {
                    object value = GetType().GetProperty(property.Name).GetValue(this);

                    if (value is string && String.IsNullOrEmpty((string)value))
                    {
                        value = "-";
                    }

                    if (value is DateTimeOffset dateValue)
                    {
                        line.Append(dateValue.LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss"));
                    }
                    else
                    {
                        line.Append(value);
                    }

                    line.Append('\t');
                }

                await writer.WriteLineAsync(line.ToString());
            }
        }

        public static void SaveSettings()
        {
           
        }

        public static void LoadSettings()
        {
           
        }

        public static LevelPlaySummary GetMedian(IEnumerable<LevelPlaySummary> collection)
        {
            var properties = typeof(LevelPlaySummary).GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(MedianAttribute), false).Length > 0)
                .ToArray();

            LevelPlaySummary median = new LevelPlaySummary
            {
                IsMedian = true,
            };

            int summariesCount = collection.Count();

            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(int))
                {
                    double sum = 0;

                    foreach (var item in collection)
                    {
                        sum += (int)property.GetValue(item, null);
                    }

                    var value = (int)(sum / summariesCount);

                    property.SetValue(median, value, null);
                }
                else
                {
                    throw new NotImplementedException("Unknown property type");
                }
            }

            return median;
        }

        public static IEnumerable<LevelPlaySummary> Parse(XElement root)
        {
            var recordNodes = root.Elements("record");

            foreach (XElement record in recordNodes)
            {
                yield return new LevelPlaySummary(record);
            }
        }

        public XDocument WriteToXml()
        {
            string levelSerialized;
            var levels = new List<LevelInfo>();
            levels.Add(Level);
            var idMap = new Dictionary<int, int>();

            var childBranch = Level.branch;

            try
            {
                Level.branch = null;

                using (var ms = new MemoryStream())
                {
                    var writer = new StreamWriter(ms);
                    writer.NewLine = "\n";
                    
                    LevelInfo.SaveLevels(levels, idMap, writer);
                    writer.Flush();

                    ms.Position = 0;

                    using (var reader = new StreamReader(ms))
                    {
                        levelSerialized = reader.ReadToEnd();
                    }
                }
            }
            finally
            {
                Level.branch = childBranch;
            }

            var userInfo = new XElement("userInfo",
                new XAttribute("machineName", this.MachineName),
                new XAttribute("userName", this.UserName));

            var levelInfo = new XElement("levelInfo",
                new XAttribute("guid", Level.StatisticsKey),
                new XAttribute("stamp", Level.Hash.ToString("x")),
                new XElement("data", levelSerialized));

            var root = new XElement("root",
                userInfo,
                levelInfo,
                ExportSummaryToNode("summary"));

            return new XDocument(root);
        }

        public string GetPropertyText(PropertyInfo property)
        {
            var medianText = property.GetCustomAttributes(typeof(MedianTextAttribute), false).FirstOrDefault() as MedianTextAttribute;

            if (IsMedian && medianText != null)
            {
                return medianText.Text ?? "null";
            }


            object result;

            if (property.PropertyType == typeof(DateTime))
            {
                var dateTime = (DateTime)property.GetValue(this, null);
                result = dateTime.ToLocalTime().ToString("dd/MM/yy H:mm:ss");
            }
            else
            {
                result = property.GetValue(this, null);
            }

            var goal = property.GetCustomAttributes(typeof(GoalAttribute), false).FirstOrDefault() as GoalAttribute;

            if (goal != null && Level != null)
            {
                var goalValue = GetGoalValue(property);

                if (int.TryParse(goalValue.ToString(), out int goalValueParsed))
                {
                    if (goalValueParsed != 0)
                    {
                        return $"{result}/{goalValue}";
                    }

                    return result.ToString();
                }

                return $"{result}/{goalValue}";
            }

            if (property.PropertyType == typeof(int))
            {
                var newValue = (int)result;
                if (newValue == int.MinValue)
                {
                    return "-";
                }
                return newValue.ToString();
            }

            return result.ToString();
        }

        private XElement ExportSummaryToNode(string nodeName)
        {
            var root = new XElement(nodeName);

            foreach (var property in GetType().GetProperties())
            {
                if (property.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0)
                {
                    root.Add(GetNode(property));
                }
            }
            {

                root.Add(new XElement("boardState", BoardState));
            }
            return root;
        }

        private XElement GetNode(PropertyInfo property)
        {
            var goal = property.GetCustomAttributes(typeof(GoalAttribute), false).FirstOrDefault() as GoalAttribute;

            var node = new XElement(property.Name);
            node.Add(new XAttribute("current", property.GetValue(this, null)));

            if (goal != null)
            {
                node.Add(new XAttribute("goal", GetGoalValue(property)));
            }

            return node;
        }

        private object GetGoalValue(PropertyInfo property)
        {
            var goal = property.GetCustomAttributes(typeof(GoalAttribute), false).FirstOrDefault() as GoalAttribute;

            if (goal != null)
            {
                var valueField = Level.GetType().GetField(goal.Value);
                if (valueField != null)
                {
                    return valueField.GetValue(Level);
                }

                valueField = GetType().GetField(goal.Value);
                if (valueField != null)
                {
                    return valueField.GetValue(this);
                }

                var valueProperty = Level.GetType().GetProperty(goal.Value);
                if (valueProperty != null)
                {
                    return valueProperty.GetValue(Level, null);
                }

                valueProperty = GetType().GetProperty(goal.Value);
                if (valueProperty != null)
                {
                    return valueProperty.GetValue(this, null);
                }


                throw new ArgumentException($"There is no field ot property '{goal.Value}' in the Level or this");
            }

            throw new InvalidOperationException("There is no Goal attribute");


        }

        private void SetProperty(PropertyInfo property, string value)
        {
            if (property.PropertyType == typeof(int))
            {
                if (value == "")
                {
                    property.SetValue(this, int.MinValue, null);
                    return;
                }

                property.SetValue(this, Int32.Parse(value), null);
                return;
            }

            if (property.PropertyType == typeof(string))
            {
                property.SetValue(this, value, null);
                return;
            }

            if (property.PropertyType == typeof(DateTime))
            {
                property.SetValue(this, DateTime.Parse(value), null);
                return;
            }

            throw new NotImplementedException($"Not implemented SetProperty for type '{property.PropertyType.Name}'");
        }

        private void SetProperty(PropertyInfo property, XElement element)
        {
            string value;
            var currentAttribute = element.Attribute("current");

            if (currentAttribute != null)
            {
                value = currentAttribute.Value;
            }
            else
            {
                value = element.Value;
            }

            this.SetProperty(property, value);
        }

        public static bool Enabled
        {
            get { return Toolbox.CheatsEnabled() && The.ApplicationData.LevelPlaySummaryEnabled; }
        }


        [XmlIgnore]
        [XmlElement("machinename")]
        [TableColumn("Computer name")]
        [MedianText("")]
        public string MachineName { get; set; }

        [XmlIgnore]
        [XmlElement("username")]
        [TableColumn("Player name")]
        [MedianText("")]
        [Tsv("Player")]
        public string UserName { get; set; }


         [Tsv("Attempt")]
        [XmlIgnore]
        public int Attempt { get; set; }

        [Tsv("Level")]
        [XmlIgnore] public string LevelTitle { get; set; }

        [Tsv("File Name")]
        [XmlIgnore]
        public string FileName { get; set; }


        [Tsv("Difficulty")]
        [XmlIgnore]
        public int Difficulty
        {
            get { return Level.difficulty; }
            set { Level.difficulty = value; }
        }

        [Tsv("Tier")]
        [XmlIgnore]
        public int Tier { get; set; }

        [Tsv("Result")]
        [XmlIgnore]
        public string Result { get; set; }

        [Tsv("Initial Goals")]
        [XmlIgnore]
        public string InitialGoals { get; set; }

        [Tsv("Remaining Goals")]
        [XmlIgnore]
        public string RemainingGoals { get; set; }

        [Tsv("Goal Completion")]
        [XmlIgnore]
        public string GoalCompletion { get; set; }

        [Tsv("Goal %")]
        [XmlIgnore]
        public int GoalCompletionPercent { get; set; }

        [XmlIgnore]
        [TableColumn("Finish reasons")]
        [MedianText("")]
        public FinishReasonFlags FinishReasonsDescription { get; set; }

        [XmlElement("finishreasons")]
        public int FinishReasons
        {
            get { return (int)FinishReasonsDescription; }
            set { this.FinishReasonsDescription = (FinishReasonFlags)value; }
        }

        [XmlIgnore]
        public LevelInfo Level { get; private set; }

        [Goal("scoreGoal")]
        [XmlElement("score")]
        [TableColumn("Score")]
        [Median]
        [Tsv("Score")]
        public int Score { get; set; }


        [XmlIgnore]
        [Tsv("Score after cascade")]
        public int CascadeScore { get; set; }

        [XmlIgnore]
        [Tsv("Score Goal")]
        public int ScoreGoal { get; set; }

        [Goal("engineeringGoal")]
        [XmlElement("engineeringscore")]
        [TableColumn("Enginering score")]
        [Median]
        [Tsv("Tech")]
        public int EngineringScore { get; set; }

        [Goal("engineeringGoal")]
        [XmlElement("engineeringscoretotal")]
        [TableColumn("Enginering score total")]
        [Median]
        [Tsv("Tech total")]
        public int EngineringScoreTotal { get; set; }


        [Goal("aestheticsGoal")]
        [XmlElement("aesteticscore")]
        [TableColumn("Aestetic score")]
        [Median]
        [Tsv("Art")]
        public int AesteticScore { get; set; }

        [Goal("aestheticsGoal")]
        [XmlElement("aesteticscoretotal")]
        [TableColumn("Aestetic score total")]
        [Median]
        [Tsv("Art total")]
        public int AesteticScoreTotal { get; set; }

        [Goal("scienceGoal")]
        [XmlElement("sciencescore")]
        [TableColumn("Science score")]
        [Median]
        [Tsv("Sci")]
        public int ScienceScore { get; set; }

        [Goal("scienceGoal")]
        [XmlElement("sciencescoretotal")]
        [TableColumn("Science score total")]
        [Median]
        [Tsv("Sci total")]
        public int ScienceScoreTotal { get; set; }

        [Goal("stones")]
        [XmlElement("cornerstonescore")]
        [TableColumn("Cornerstones")]
        [Median]
        [Tsv("Cornerstones")]
        public int CornerstoneScore { get; set; }

        [XmlIgnore]
        public int CornerStoneGoal { get; set; }

        [XmlIgnore]
        [Tsv("Ice")]
        public int IceScore { get; set; }

        [XmlIgnore]
        public int IceGoal { get; set; }

        [Goal("TilesGoal")]
        [XmlElement("tilescore")]
        [TableColumn("Tiles")]
        [Median]
        [Tsv("Tiles")]
        public int TileScore { get; set; }

        [XmlIgnore]
        [Tsv("Tile Goal")]
        public int TilesGoal { get; set; }

        [Goal("turnLimit")]
        [XmlElement("turnsleft")]
        [TableColumn("Turns left")]
        [Median]
        [Tsv("Turns left")]
        public int TurnsLeft { get; set; }

        [Goal("turnLimit")]
        [XmlElement("turnsused")]
        [TableColumn("Turns")]
        [Median]
        [Tsv("Turns made")]
        public int TurnsUsed { get; set; }

        [Goal("timeLimit")]
        [XmlElement("elapsedtime")]
        [TableColumn("Elapsed time")]
        [Median]
        [Tsv("Time")]
        public int ElapsedTime { get; set; }

        public double TotalGameElapsedTime { get; set; }

        [XmlElement("shuffles")]
        [TableColumn("Shuffles")]
        [Median]
        [Tsv("Shuffles")]
        public int ShufflesCount { get; set; }

        [XmlElement("earnedlinearbonuses")]
        [TableColumn("Earned linear bonuses")]
        [Median]
        [Tsv("Lines")]
        public int EarnedLinearBonuses { get; set; }

        [XmlElement("earnedbombbonuses")]
        [TableColumn("Earned bomb 3x3 bonuses")]
        [Median]
        [Tsv("Area bombs")]
        public int EarnedBomb3x3Bonuses { get; set; }

        [XmlElement("earnedlightningbonuses")]
        [Median]
        [Tsv("Lightnings")]
        public int EarnedLightningBonuses { get; set; }

        public int EarnedKiteBonuses { get; set; }

        [XmlElement("usedlightningonlightning")]
        [TableColumn("Used lightning on lightning")]
        [Median]
        [Tsv("LightningOnLightning")]
        public int UsedLightningOnLightningBonus { get; set; }

        public int UsedLightningOnBonus { get; set; }

        public int UsedLightningOnMarble { get; set; }

        [XmlElement("usedbonusonmarble")]
        [TableColumn("Used bonus on marble")]
        [Median]
        [Tsv("BonusOnMarble")]
        public int UsedBonusOnMarble { get; set; }

        [XmlElement("usedbonusonbonus")]
        [TableColumn("Used bonus on bonus")]
        [Median]
        [Tsv("BonusOnBonus")]
        public int UsedBonusOnBonus { get; set; }

        [XmlElement("cheats")]
        [TableColumn("Cheats used")]
        [Median]
        public int CheatsUsed { get; set; }

        [XmlElement("goalComplete_Tiles_Turn")]
        [TableColumn("GC Tiles (turn)")]
        [Median]
        public int GoalCompleteTilesTurn { get; set; }

        [XmlElement("goalComplete_Tiles_Time")]
        [TableColumn("GC Tiles (time)")]
        [Median]
        public int GoalCompleteTilesTime { get; set; }

        [XmlElement("goalComplete_Cornerstone_Turn")]
        [TableColumn("GC Cornerstone (turn)")]
        [Median]
        public int GoalCompleteCornerstoneTurn { get; set; }

        [XmlElement("goalComplete_Cornerstone_Time")]
        [TableColumn("GC Cornerstone (time)")]
        [Median]
        public int GoalCompleteCornerstoneTime { get; set; }

        [XmlElement("goalComplete_Resource_Turn")]
        [TableColumn("GC Resource (turn)")]
        [Median]
        public int GoalCompleteResourceTurn { get; set; }

        [XmlElement("goalComplete_Resource_Time")]
        [TableColumn("GC Resource (time)")]
        [Median]
        public int GoalCompleteResourceTime { get; set; }

        [XmlElement("goalComplete_Score_Turn")]
        [TableColumn("GC Score (turn)")]
        [Median]
        public int GoalCompleteScoreTurn { get; set; }

        [XmlElement("goalComplete_Score_Time")]
        [TableColumn("GC Score (time)")]
        [Median]
        public int GoalCompleteScoreTime { get; set; }

        [XmlElement("goalComplete_LineBomb_Turn")]
        [TableColumn("GC Line bomb (turn)")]
        [Median]
        public int GoalCompleteLineBombTurn { get; set; }

        [XmlElement("goalComplete_LineBomb_Time")]
        [TableColumn("GC Line bomb (time)")]
        [Median]
        public int GoalCompleteLineBombTime { get; set; }

        [XmlElement("goalComplete_AreaBomb_Turn")]
        [TableColumn("GC Area bomb (turn)")]
        [Median]
        public int GoalCompleteAreaBombTurn { get; set; }

        [XmlElement("goalComplete_AreaBomb_Time")]
        [TableColumn("GC Area bomb (time)")]
        [Median]
        public int GoalCompleteAreaBombTime { get; set; }

        [XmlElement("goalComplete_Ice_Turn")]
        [TableColumn("GC Ice (turn)")]
        [Median]
        public int GoalCompleteIceTurn { get; set; }

        [XmlElement("goalComplete_Ice_Time")]
        [TableColumn("GC Ice (time)")]
        [Median]
        public int GoalCompleteIceTime { get; set; }

        [XmlElement("goalComplete_MatchAround_Turn")]
        [TableColumn("GC Match around (turn)")]
        [Median]
        public int GoalCompleteMatchAroundTurn { get; set; }

        [XmlElement("goalComplete_MatchAround_Time")]
        [TableColumn("GC Match around (time)")]
        [Median]
        public int GoalCompleteMatchAroundTime { get; set; }

        [XmlIgnore]
        public int GoalCompleteTrashTurn { get; set; }

        [XmlIgnore]
        public int GoalCompleteTrashTime { get; set; }

        [XmlIgnore]
        public int GoalCompleteHiddenObjectTurn { get; set; }

        [XmlIgnore]
        public int GoalCompleteHiddenObjectTime { get; set; }

        [XmlIgnore]
        public int GoalCompleteMarbleTurn { get; set; }

        [XmlIgnore]
        public int GoalCompleteMarbleTime { get; set; }

        [XmlIgnore]
        [XmlElement("board")]
        public string BoardState { get; set; }

        [Tsv("Combo")]
        public int Combo { get; set; }

        [XmlIgnore]
        [XmlElement("receivedatetime")]
        [TableColumn("Date/Time")]
        [MedianText("")]
        [Tsv("Timestamp")]
        public DateTime DateTime { get; set; }

        [XmlIgnore]
        public string LevelSerialized { get; private set; }

        [XmlIgnore]
        public bool IsMedian { get; private set; }

        [XmlIgnore]
        public GoalTypes HandledGoals { get; set; }

        [XmlIgnore]
        public DateTime StartingTime { get; set; }

        [XmlIgnore]
        public float TimeLimit { get; set; }

        [XmlIgnore]
        public bool IsLevelHelperEnabled { get; set; }

        public int CurrentLevelHelper { get; set; }

        public int LackOfMovesSituationsCount { get; set; }

        public int MarblesSeen { get; set; }
        public int MarblesDropped { get; set; }
        public int MarblesMatched { get; set; }
        public int KiteGeneratorLaunches { get; set; }

        [Flags]
        public enum GoalTypes
        {
            None = 0,
            Tile = 1,
            Cornerstone = 2,
            Walls = 4,
            Resource = 8,
            MatchAround = 16,
            LineBomb = 32,
            AreaBomb = 64,
            Ice = 128,
            Score = 256,
            Marble = 512,
            Trash = 1024,
            BlockerBomb = 2048,
            HiddenObject = 4096,
        }
    }

    public struct Range
    {
        public int? Min;
        public int? Max;

        public Range(int? min, int? max)
        {
            this.Min = min;
            this.Max = max;
        }

        public override string ToString()
        {
            if (Min.HasValue && Max.HasValue)
            {
                return $"{Min.Value};{Max.Value}";
            }

            if (Min.HasValue)
            {
                return $"{Min.Value};null";
            }

            if (Max.HasValue)
            {
                return $"null;{Max.Value}";
            }

            return "null;null";
        }

        public bool Match(int value)
        {
            if (Min.HasValue && Max.HasValue)
            {
                return (value >= Min.Value) && (value <= Max.Value);
            }

            if (Min.HasValue)
            {
                return value >= Min.Value;
            }

            return !Max.HasValue || (value <= Max.Value);
        }

        static public Range FromString(string s)
        {
            var parts = s.Split(';');

            if (parts.Length == 2)
            {
                if (parts[0] != "null" && parts[1] != "null")
                {
                    return new Range(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()));
                }

                if (parts[0] != "null")
                {
                    return new Range(int.Parse(parts[0].Trim()), null);
                }

                if (parts[1] != "null")
                {
                    return new Range(null, int.Parse(parts[1].Trim()));
                }

                return new Range(null, null);
            }

            throw new FormatException();
        }
    }
}
