/*
 * Records a play session as a list of frames, each holding a board and model snapshot, the move
 * made and the random-number events that happened while that frame was current, and writes the
 * whole log to a JSON file through Yuzu. A Log built with a level identity subscribes to the
 * static BoardRandomProvider events and must be disposed to unsubscribe. Random events that arrive
 * before the first frame is added are dropped, and later ones go to whichever frame was added
 * last. ReplayBoard rebuilds a PlayBoard from one saved frame and outlines that frame's move over
 * the rendered items.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.IO;
using System.Linq;
using Yuzu;
using Yuzu.Json;

namespace Match.BoardLogger
{
    [YuzuAll]
    public class LogFrame
    {
        /// <summary>
        /// Holds RandomCreate and RandomCall entries in the order the provider raised them while
        /// this frame was the last one in the log.
        /// </summary>
        public List<IRandomData> RandomCalls = new List<IRandomData>();
        /// <summary>
        /// Two cell coordinates; DrawMove reads indexes 0 and 1, and null means no outline is
        /// drawn.
        /// </summary>
        public IntVector2[] Move;
        public bool IsTestMove;
        public string Board;
        public string Model;
        /// <summary>
        /// Stored one above the area index: ReplayBoard subtracts 1 on restore, so a stored 3
        /// selects area 2.
        /// </summary>
        public int LongBoardIndex;
        public int Attempt;
    }

    [YuzuAll]
    public class RandomCreate : IRandomData
    {
        public string Id;
        public int Seed;

        public string MemberName;
        public int SourceLineNumber;

        public override string ToString()
        {
            return $"Start {Id}, seed {Seed}, memberName {MemberName}, line {SourceLineNumber}";
        }
    }

    [YuzuAll]
    public class RandomCall : IRandomData
    {
        public string Id;
        public int Seed;

        public string Value;

        public override string ToString()
        {
            return $"{Id}, seed: {this.Seed}, value: {this.Value}";
        } 
    }

    public class Log : IDisposable
    {
        [YuzuMember] public LevelIdentity LevelIdentity;
        [YuzuMember] public List<LogFrame> Frames;
        [YuzuMember] public string Branch;
        [YuzuMember] public string Commit;
        [YuzuMember] public DateTime Date;

        private readonly string folderPath;

        /// <summary>
        /// The doubled braces survive interpolation as a literal {0} placeholder, which Save fills
        /// through string.Format with the "MM.dd.yy H.mm" timestamp.
        /// </summary>
        private string Path =>
            System.IO.Path.Combine(folderPath, $"{LevelIdentity}({{0}}).boardlog");

        private Persistence Persistence { get; }

        /// <summary>
        /// Sets up only the output folder and the serializer; Frames stays null and no events are
        /// subscribed, which only the levelIdentity constructor does.
        /// </summary>
        public Log()
        {
            folderPath = System.IO.Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "Logs");
            var options = new CommonOptions
            {
                TagMode = TagMode.Aliases,
                AllowEmptyTypes = true,
                CheckForEmptyCollections = true
            };
            var jsonOptions = new JsonSerializeOptions()
            {
                ArrayLengthPrefix = false,
                Indent = "\t",
                FieldSeparator = "\n",
                Unordered = true,
                MaxOnelineFields = 8,
                BOM = true,
                EnumAsString = true
            };

            Persistence = new Persistence(options, jsonOptions);
        }

        public Log(LevelIdentity levelIdentity) : this()
        {
            LevelIdentity = levelIdentity;
            Branch = "Unknown branch name";
            Commit = "4df5e7907d";
            Frames = new List<LogFrame>();
            // Static events keep a reference to this Log until Dispose detaches both handlers.
            BoardRandomProvider.RandomInvoked += OnRandomInvoked;
            BoardRandomProvider.RandomCreated += OnRandomCreated;
        }

        /// <summary>
        /// The timestamp has minute resolution, so two saves of the same level within one minute
        /// produce the same file name.
        /// </summary>
        public void Save()
        {
            Date = DateTime.Now;
            var dateString = Date.ToString("MM.dd.yy H.mm");
            Directory.CreateDirectory(folderPath);
            Persistence.WriteToFile(string.Format(Path, dateString), this);
        }

        public void Dispose()
        {
            BoardRandomProvider.RandomInvoked -= OnRandomInvoked;
            BoardRandomProvider.RandomCreated -= OnRandomCreated;
        }

        /// <summary>
        /// Appends to the last frame only, so the caller must add a frame before the random calls
        /// it wants recorded.
        /// </summary>
        private void OnRandomCreated(string id, int seed, string memberName, int sourceLineNumber)
        {
            if (!Frames.Any())
            {
                return;
            }
            Frames[Frames.Count - 1].RandomCalls.Add(new RandomCreate
            {
                Id = id, Seed = seed, MemberName = memberName, SourceLineNumber = sourceLineNumber
            });
        }

        private void OnRandomInvoked(string id, int seed, string value)
        {
            if (!Frames.Any())
            {
                return;
            }
            Frames[Frames.Count - 1].RandomCalls.Add(new RandomCall
            {
               Id = id, Seed = seed, Value = value
            });
        }
    }

    public class ReplayBoard : PlayBoard
    {
        private readonly LogFrame frame;

        public ReplayBoard(LogFrame frame) : base(0, true)
        {
            this.frame = frame;
        }

        /// <summary>
        /// The logged board text and longboard area are applied before Create and base.Initialize,
        /// so the board those steps build comes from the frame.
        /// </summary>
        public override void Initialize()
        {
            ClearVisuals();
            LoadFromString(frame.Board);
            CurrentLongboardAreaIndex = IsLongboard ? frame.LongBoardIndex - 1 : -1;
            Create();
            SwitchToFrameInputSource();

            base.Initialize();
            InitializeConveyorsGraphic();
            CreateWrappedCandiesWidgets();
            UpdateCellPositions();
            UpdateFallSources();
            MarkCornerstoneTargets();
        }

        protected override void OnAfterItemsRendered()
        {
            if (frame.Move == null)
            {
                return;
            }

            DrawMove(frame.Move);
        }
        
        /// <summary>
        /// If the second cell lies before the first on either axis, the pair is swapped. For
        /// example, (3,2) to (2,2) becomes (2,2),(3,2). Half a cell is subtracted from the first
        /// center and added to the second, giving opposite corners of one rectangle that covers
        /// both cells.
        /// </summary>
        private void DrawMove(IntVector2[] move)
        {
            var color = frame.IsTestMove ? Color4.Red : Color4.Green;

            var finalPosition = move;
            if (move[1].X < move[0].X || move[1].Y < move[0].Y)
            {
                finalPosition = new[] { move[1], move[0] };
            }

            var halfBoard = Board.CellSize / 2f;
            var center1 = CellCenter(finalPosition[0]) - halfBoard;
            var center2 = CellCenter(finalPosition[1]) + halfBoard;
            var borderSize = 7f;
            var offset = borderSize / 2f;
            // Growing the rectangle by half the 7-unit border, 3.5 units each way, places the thin
            // black outline along the outer edge of the colored one.
            var p1 = new Vector2(center1.X - offset, center1.Y - offset);
            var p2 = new Vector2(center2.X + offset, center2.Y + offset);

            RendererWrapper.Current.DrawRectOutline(center1, center2, color, borderSize);
            RendererWrapper.Current.DrawRectOutline(p1, p2, Color4.Black, 3);
        }
    }
}
