/*
 * Records one play of a level as counters, turns it into an XML report, posts that report over
 * HTTP, and rebuilds records from server XML. Reflection over property attributes drives the work.
 * XmlElement names map incoming fields, XmlIgnore decides which properties are exported, Goal
 * names the member holding a counter's target, Median marks int counters averaged by GetMedian,
 * and MedianText gives display text for averaged rows. Sending runs on a thread-pool thread and is
 * gated by the static Enabled flag both before queuing and on the worker. A record read from XML
 * may lack a Level, and an averaged record never has one.
 */
namespace Match.Statistics
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    public class LevelPlaySummary
    {
        /// <summary>
        /// Endpoint that receives the POSTed report.
        /// </summary>
        private const string serverUrl = "http://stats.example/level_statistics/index.php";
        /// <summary>
        /// Starts false, so every send is a no-op until it is set. It is read again on the worker
        /// thread, so clearing it after queuing cancels a pending post.
        /// </summary>
        public static bool Enabled = false;

        /// <summary>
        /// Used only by GetMedian. Level, names, board state and date stay unset.
        /// </summary>
        private LevelPlaySummary()
        {
        }

        /// <summary>
        /// A null level is rejected because WriteToXml and goal lookups dereference Level. Machine
        /// and user names are fixed to "Android".
        /// </summary>
        public LevelPlaySummary(LevelInfo level)
        {
            if (level == null)
            {
                throw new ArgumentNullException("level");
            }
            this.MachineName = "Android";
            this.UserName = "Android";
            this.Level = level;
        }

        /// <summary>
        /// Reads one record element. Each child "field" that has a name attribute is either the
        /// serialized level ("data") or a value for the property whose XmlElement name matches.
        /// Fields without a name, or with an unmatched name, are skipped.
        /// </summary>
        private LevelPlaySummary(XElement element)
        {
            // This is a deferred LINQ query, so the reflection filter runs again every time the
            // inner loop enumerates it.
            var properties = from p in this.GetType().GetProperties()
                             where p.GetCustomAttributes(typeof(XmlElementAttribute), false).Length > 0
                             select p;
            XmlElementAttribute elementAttribute = null;
            PropertyInfo property = null;

            foreach (var e in element.Elements("field"))
            {
                var attrName = e.Attribute("name");
                if (attrName != null)
                {
                    if (attrName.Value == "data")
                    {
                        this.LevelSerialized = e.Value;
                        // Only the first level parsed from the data is kept. If LoadLevels yields
                        // none, First throws.
                        this.Level = LevelInfo.LoadLevels(e.Value).First();
                    }
                    else
                    {
                        property = null;
                        foreach (var p in properties)
                        {
                            elementAttribute = (XmlElementAttribute)p.GetCustomAttributes(typeof(XmlElementAttribute), false)[0];
                            // A field named "turnsleft" sets TurnsLeft. Matching looks only at
                            // XmlElement, so properties also marked XmlIgnore, such as MachineName
                            // or DateTime, are still imported.
                            if (elementAttribute.ElementName == attrName.Value)
                            {
                                property = p;
                                break;
                            }
                        }
                        if (property != null)
                        {
                            this.SetProperty(property, e.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a record whose Median-marked properties hold the mean of the collection,
        /// truncated to int. The collection is enumerated once for Count and once per property, so
        /// a lazy sequence such as Parse's output is re-read each time.
        /// </summary>
        public static LevelPlaySummary GetMedian(IEnumerable<LevelPlaySummary> collection)
        {
            var medianProperties = (from p in typeof(LevelPlaySummary).GetProperties()
                                    where p.GetCustomAttributes(typeof(MedianAttribute), false).Length > 0
                                    select p).ToArray();
            var median = new LevelPlaySummary() { IsMedian = true };
            int count = collection.Count();
            foreach (var property in medianProperties)
            {
                if (property.PropertyType == typeof(int))
                {
                    double sum = 0;
                    foreach (LevelPlaySummary item in collection)
                    {
                        sum += (int)property.GetValue(item, null);
                    }
                    // Scores 100, 150 and 201 sum to 451. Dividing by 3 gives 150.33, which is
                    // stored as 150.
                    var avarage = (int)(sum / count);
                    property.SetValue(median, avarage, null);
                }
                else
                {
                    // Only int properties can be averaged, and any other type marked Median
                    // throws.
                    throw new NotImplementedException("Unknown property type");
                }
            }
            return median;
        }

        /// <summary>
        /// Lazy: each record element becomes a new summary only when the sequence is enumerated.
        /// </summary>
        public static IEnumerable<LevelPlaySummary> Parse(XElement root)
        {
            foreach (XElement record in root.Elements("record"))
            {
                yield return new LevelPlaySummary(record);
            }
        }

        /// <summary>
        /// Produces a root element holding userInfo (machine and user names), levelInfo
        /// (StatisticsKey as guid, Hash as lowercase hex stamp, and the level's saved text) and the
        /// exported summary.
        /// </summary>
        public XDocument WriteToXml()
        {
            string levelStr;
            var levels = new List<LevelInfo>();
            levels.Add(this.Level);
            var rnds = new Dictionary<int, int>();
            // The branch is cleared so it is left out of the saved level text. The finally block
            // restores it even if saving throws.
            var branch = this.Level.branch;
            try
            {
                this.Level.branch = null;

                using (var stream = new MemoryStream())
                {
                    // Flush pushes buffered text into the stream, and rewinding to position 0 lets
                    // the reader return everything written.
                    var writer = new StreamWriter(stream);
                    LevelInfo.SaveLevels(levels, rnds, writer);
                    writer.Flush();
                    stream.Position = 0;

                    using (var reader = new StreamReader(stream))
                    {
                        levelStr = reader.ReadToEnd();
                    }
                }
            }
            finally
            {
                this.Level.branch = branch;
            }
            var userInfo = new XElement("userInfo",
                new XAttribute("machineName", this.MachineName),
                new XAttribute("userName", this.UserName));

            var level = new XElement("levelInfo",
                new XAttribute("guid", Level.StatisticsKey),
                new XAttribute("stamp", Level.Hash.ToString("x")),
                new XElement("data", levelStr)
                );
            
            var root = new XElement("root", 
                userInfo, 
                level,
                this.ExportSummaryToNode("summary"));

            var xml = new XDocument(root);

           return xml;
        }

        public void SendToServer()
        {
            if (!Enabled)
                return;

            // The XML is built on the calling thread, so the worker only posts it and later edits
            // to this record do not change what is sent.
            var xml = this.WriteToXml();
            ThreadPool.QueueUserWorkItem(a =>
            {
                this.SendToServer(xml, serverUrl);
            });
        }

        /// <summary>
        /// Gives display text for a property. An averaged record with MedianText returns that text,
        /// or "null" if the text is null. Dates are shown in local time as dd/MM/yy H:mm:ss.
        /// Properties with a goal on a record that has a Level show "value/goal".
        /// </summary>
        public string GetPropertyText(PropertyInfo property)
        {
            var med = property.GetCustomAttributes(typeof (MedianTextAttribute), false).FirstOrDefault() as MedianTextAttribute;
            if (IsMedian && med != null)
            {
                return med.Text ?? "null";
            }
            object val;
            if (property.PropertyType == typeof(DateTime))
            {
                var value = (DateTime)property.GetValue(this, null);
                val = value.ToLocalTime().ToString("dd/MM/yy H:mm:ss");
            }
            else
            {
                val = property.GetValue(this, null);
            }
            var goal = property.GetCustomAttributes(typeof (GoalAttribute), false).FirstOrDefault() as GoalAttribute;
            if (goal != null && this.Level != null)
            {
                var v = this.GetGoalValue(property);
                int i;
                // A goal that parses as a non-zero int gives "1200/1500" for score 1200 and goal
                // 1500. A zero goal shows only "1200". A goal that does not parse as an int is
                // always appended.
                if (int.TryParse(v.ToString(), out i))
                {
                    if (i != 0)
                    {
                        return string.Format("{0}/{1}", val, v);
                    }
                    return val.ToString();
                }
                else
                {
                    return string.Format("{0}/{1}", val, v);
                }
            }
            else
            {
                return val.ToString();
            }
        }

        /// <summary>
        /// Posts the XML document as the request body. Any exception, including one thrown by
        /// GetResponse, is written to the console and not rethrown. The response is read only so it
        /// can be closed.
        /// </summary>
        private void SendToServer(XDocument xml, string url)
        {
            if (!Enabled)
                return;

            HttpWebResponse response = null;

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";

                using (var requestStream = request.GetRequestStream())
                {
                    xml.Save(requestStream);
                }
                response = (HttpWebResponse)(request.GetResponse() as HttpWebResponse);

            }
            catch (Exception e)
            {
                Console.WriteLine("Level statistics didn't sent: " + e.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }

            }
        }

        /// <summary>
        /// Adds one node for each property not marked XmlIgnore, then the board state.
        /// </summary>
        private XElement ExportSummaryToNode(string nodeName)
        {
            var root = new XElement(nodeName);

            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (property.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0)
                {
                    root.Add(this.GetNode(property));
                }
            }

            // BoardState carries XmlIgnore, so it is added here on its own, as element text rather
            // than as a "current" attribute.
            root.Add(new XElement("boardState", this.BoardState));

            return root;
        }

        /// <summary>
        /// Uses the property name, not the XmlElement name. Score 1200 with goal 1500 becomes
        /// &lt;Score current="1200" goal="1500"/&gt;.
        /// </summary>
        private XElement GetNode(PropertyInfo property)
        {
            var goalAttribute = property.GetCustomAttributes(typeof(GoalAttribute), false).FirstOrDefault() as GoalAttribute;
            var node = new XElement(property.Name);
            node.Add(new XAttribute("current", property.GetValue(this, null)));
            if (goalAttribute != null)
            {
                node.Add(new XAttribute("goal", this.GetGoalValue(property)));
            }
            return node;
        }

        /// <summary>
        /// Looks up the Goal attribute's member name in a fixed order: a public field on Level, a
        /// public field on this record, a property on Level, then a property on this record. If
        /// none matches, it throws ArgumentException. A property with no Goal attribute throws
        /// InvalidOperationException.
        /// </summary>
        private object GetGoalValue(PropertyInfo property)
        {           
                var goalAttribute = property.GetCustomAttributes(typeof(GoalAttribute), false).FirstOrDefault() as GoalAttribute;

                if (goalAttribute != null)
                {
                    var field = this.Level.GetType().GetField(goalAttribute.Value);
                    if (field != null)
                    {
                        return field.GetValue(this.Level);
                    }
                    field = this.GetType().GetField(goalAttribute.Value);
                    if (field != null)
                    {
                        return field.GetValue(this);
                    }
                    var prop = this.Level.GetType().GetProperty(goalAttribute.Value);
                    if (prop != null)
                    {
                        return prop.GetValue(this.Level, null);
                    }
                    prop = this.GetType().GetProperty(goalAttribute.Value);
                    if (prop != null)
                    {
                        return prop.GetValue(this, null);
                    }

                    throw new ArgumentException(string.Format("There is no field ot property '{0}' in the Level or this", goalAttribute.Value));
                }
                else
                {
                    throw new InvalidOperationException("There is no Goal attribute");
                }
            
        }

        /// <summary>
        /// Converts text to the property's type. Only int, string and DateTime are supported.
        /// int.Parse and DateTime.Parse throw on malformed text.
        /// </summary>
        private void SetProperty(PropertyInfo property, string value)
        {
            if (property.PropertyType == typeof(int))
            {
                property.SetValue(this, int.Parse(value), null);
            }
            else if (property.PropertyType == typeof(string))
            {
                property.SetValue(this, value, null);
            }
            else if (property.PropertyType == typeof(DateTime))
            {
                property.SetValue(this, DateTime.Parse(value), null);
            }
            else
            {
                throw new NotImplementedException(string.Format("Not implemented SetProperty for type '{0}'", property.PropertyType.Name));
            }
        }

        /// <summary>
        /// Reads the node format written by GetNode, preferring the "current" attribute and falling
        /// back to the element's text.
        /// </summary>
        private void SetProperty(PropertyInfo property, XElement element)
        {
            string value;
            var current = element.Attribute("current");
            if (current != null)
            {
                value = current.Value;
            }
            else
            {
                value = element.Value;
            }
            this.SetProperty(property, value);
        }

        /// <summary>
        /// Imported by its XmlElement name but excluded from the summary, because WriteToXml writes
        /// it in userInfo. An averaged row shows it as empty text.
        /// </summary>
        [XmlElement("machinename")]
        [TableColumn("Computer name")]
        [XmlIgnore]
        [MedianText("")]
        public string MachineName { get; set; }
        [XmlElement("username")]
        [TableColumn("Player name")]
        [XmlIgnore]
        [MedianText("")]
        public string UserName { get; set; }
        [XmlIgnore]
        [TableColumn("Finish reasons")]
        [MedianText("")]
        public FinishReasonFlags FinishReasonsDescription { get; set; }
        /// <summary>
        /// Exposes the finish flags as an int so they can be exported and parsed like the other
        /// counters, casting in both directions.
        /// </summary>
        [XmlElement("finishreasons")]
        public int FinishReasons
        {
            get
            {
                return (int)this.FinishReasonsDescription;
            }
            set
            {
                this.FinishReasonsDescription = (FinishReasonFlags)value;
            }
        }
        /// <summary>
        /// Set only by constructors. It stays null for averaged records and for XML records without
        /// a "data" field.
        /// </summary>
        [XmlIgnore]
        public LevelInfo Level { get; private set; }
        [Median]
        [Goal("scoreGoal")]
        [XmlElement("score")]
        [TableColumn("Score")]
        public int Score { get; set; }
        [XmlElement("engineeringscore")]
        [Median]
        [TableColumn("Enginering score")]
        [Goal("engineeringGoal")]
        public int EngineringScore { get; set; }
        [Median]
        [TableColumn("Aestetic score")]
        [XmlElement("aesteticscore")]
        [Goal("aestheticsGoal")]
        public int AesteticScore { get; set; }
        [XmlElement("sciencescore")]
        [Median]
        [TableColumn("Science score")]
        [Goal("scienceGoal")]
        public int ScienceScore { get; set; }
        [XmlElement("cornerstonescore")]
        [TableColumn("Cornerstones")]
        [Median]
        [Goal("stones")]
        public int CornerstoneScore { get; set; }
        /// <summary>
        /// When Level has no member named "TilesGoal", GetGoalValue falls through to this record's
        /// own TilesGoal property.
        /// </summary>
        [Median]
        [Goal("TilesGoal")]
        [TableColumn("Tiles")]
        [XmlElement("tilescore")]
        public int TileScore { get; set; }
        /// <summary>
        /// Marked XmlIgnore and not Median, so it is neither exported as its own node nor averaged.
        /// </summary>
        [XmlIgnore]
        public int TilesGoal { get; set; }
        /// <summary>
        /// Both TurnsLeft and TurnsUsed show their value against the same turnLimit goal.
        /// </summary>
        [TableColumn("Turns left")]
        [XmlElement("turnsleft")]
        [Goal("turnLimit")]
        [Median]
        public int TurnsLeft { get; set; }
        [TableColumn("Turns")]
        [Median]
        [Goal("turnLimit")]
        [XmlElement("turnsUsed")]
        public int TurnsUsed { get; set; }
        [Median]
        [Goal("timeLimit")]
        [TableColumn("Elapsed time")]
        [XmlElement("elapsedtime")]
        public int ElapsedTime { get; set; }
        [TableColumn("Shuffles")]
        [XmlElement("shuffles")]
        [Median]
        public int ShufflesCount { get; set; }
        [TableColumn("Earned linear bonuses")]
        [XmlElement("earnedlinearbonuses")]
        [Median]
        public int EarnedLinearBonuses { get; set; }
        [Median]
        [TableColumn("Earned bomb 3x3 bonuses")]
        [XmlElement("earnedbombbonuses")]
        public int EarnedBomb3x3Bonuses { get; set; }
        [Median]
        [XmlElement("earnedlightningbonuses")]
        public int EarnedLightningBonuses { get; set; }
        [TableColumn("Used lightning on lightning")]
        [XmlElement("usedlightningonlightning")]
        [Median]
        public int UsedLightningOnLightningBonus { get; set; }
        [TableColumn("Used bonus on marble")]
        [Median]
        [XmlElement("usedbonusonmarble")]
        public int UsedBonusOnMarble { get; set; }
        [TableColumn("Used bonus on bonus")]
        [XmlElement("usedbonusonbonus")]
        [Median]
        public int UsedBonusOnBonus { get; set; }
        [XmlElement("cheats")]
        [TableColumn("Cheats used")]
        [Median]
        public int CheatsUsed { get; set; }
        [XmlElement("board")]
        [XmlIgnore]
        public string BoardState { get; set; }
        /// <summary>
        /// Can be filled from a "datetime" field but is never exported in the summary.
        /// </summary>
        [XmlElement("datetime")]
        [XmlIgnore]
        [MedianText("")]
        [TableColumn("Date/Time")]
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Raw text of the "data" field, set only when the record is read from XML.
        /// </summary>
        [XmlIgnore]
        public string LevelSerialized { get; private set; }

        /// <summary>
        /// True only for records produced by GetMedian, which switches GetPropertyText to
        /// MedianText.
        /// </summary>
        [XmlIgnore]
        public bool IsMedian { get; private set; }
    }
}
