/*
 * Runs scripted UI flow tests inside the running game. Lisp test scripts are loaded from a QA
 * server or the asset bundle, listed in an overlay, and evaluated step by step as tasks on one
 * shared task list. ExtendLispEnv binds script function names to the *Impl iterators, which find
 * widgets by regex on their node paths, inject simulated mouse and touch input through
 * InputRecorder, or read and change game state. WrapEval steps a script and, when it ends or Fail
 * is called, hands off to OnTestStopped, which posts a result log and resets the shared static
 * state. Init must run before Update does anything, and Update must be called every frame.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using Lime;
using Match.Overlay.Modes;
using Match.ScreensAndDialogs.Map;
using System.Runtime.CompilerServices;
using Match.Tutorial;
using JetBrains.Annotations;

namespace Match.Testing.Flow
{
	/// <summary>
	/// All state is static, so only one test runs at a time; the flags below are shared between the
	/// script functions, Update and the overlay's button handlers.
	/// </summary>
	public static class Driver
	{
		/// <summary>
		/// One entry in the tests list: the display name (the file name without extension when
		/// loaded as a list) and the parsed script tree that RunTest evaluates.
		/// </summary>
		internal class Test
		{
			public string Name { get; set; }
			public Lisp.Node Node { get; set; }
		}

		/// <summary>
		/// Single endpoint for every server call here; each JSON body carries an "action" key
		/// (get_test_list, get_test, stash, log_test) that selects the operation.
		/// </summary>
		static readonly System.Uri ServerAddress = new System.Uri("Http://qa-server.example/qa/gd/testing.php");

		/// <summary>
		/// Tests shown in the overlay, sorted by name; LoadTests rebuilds it wholesale, and
		/// currentTestIdx indexes into it.
		/// </summary>
		static List<Test> tests = new List<Test>();
		/// <summary>
		/// Created by Init and advanced by Update each frame; every coroutine in this class,
		/// including the running test, is added here.
		/// </summary>
		static TaskList tasks;
		static Frame flowScene = null;
		static Frame intrusionScene = null;
		static Frame testsScene = null;
		/// <summary>
		/// -1 means no test was started from the overlay list; OnTestStopped then skips the result
		/// report.
		/// </summary>
		static int currentTestIdx = -1;
		/// <summary>
		/// Set by Fail when a task was running; counted as a failure and cleared in OnTestStopped.
		/// </summary>
		static bool currentTestFailed = false;
		/// <summary>
		/// Shared boolean results returned to scripts; AwaitImpl compares against falseNode by
		/// reference, so these exact instances must be returned.
		/// </summary>
		static Lisp.SymbolNode falseNode = new Lisp.SymbolNode("false");
		static Lisp.SymbolNode trueNode = new Lisp.SymbolNode("true");
		/// <summary>
		/// Milliseconds of simulated time per update while SpeedUp is on; 16 becomes 0.016 s in
		/// CalculatingWorldUpdatingParameters. Reset to 16 after each test.
		/// </summary>
		public static int FrameDeltaTime = 16;
		/// <summary>
		/// Updates per frame while SpeedUp is on; reset to 10 after each test.
		/// </summary>
		public static int UpdateIterationCount = 10;
		/// <summary>
		/// Seconds that click, call_click, drag and key_down yield before acting; changed by
		/// set_wait_before_action_time and not reset between tests.
		/// </summary>
		static float waitBeforeActionTime = 2.0f;

		/// <summary>
		/// True while the tests overlay is shown or a script called pause; WrapEval stops advancing
		/// the script and Update stops input playback while it holds.
		/// </summary>
		public static bool Paused { get; private set; }

		/// <summary>
		/// When set, a missing texture also plays the alert jingle.
		/// </summary>
		public static bool DrawAttensionOnMissingTexture = false;
		/// <summary>
		/// Raised by the texture and console hooks during a run; they mark the run failed and add
		/// tags to the server log, and OnTestStopped clears them.
		/// </summary>
		static bool detectedMissingTexture = false;
		static bool detectedMissingAudioFile = false;

		/// <summary>
		/// Status line over the game: script prints, failure messages and PAUSED all land here.
		/// </summary>
		public static RichText popupText;
		static Frame popupFrame;

		static bool showState = false;
		static bool isRunning = false;

		/// <summary>
		/// Task returned by tasks.Add for the running test; Fail disposes it, and null means no
		/// test is running.
		/// </summary>
		static Task currentTask = null;

		public static bool Running
		{
			get
			{
				return isRunning;
			}
			// Every assignment, not only a change, adds or removes the world-update hook and moves
			// the simulator's ActiveRunners count, so true and false assignments must come in
			// pairs.
			private set
			{
				isRunning = value;
				if (isRunning)
				{
					Application.Instance.CalculatingWorldUpdatingParameters += CalculatingWorldUpdatingParameters;
					Lime.Application.Input.Simulator.ActiveRunners++;
				}
				else
				{
					Application.Instance.CalculatingWorldUpdatingParameters -= CalculatingWorldUpdatingParameters;
					Lime.Application.Input.Simulator.ActiveRunners--;
				}
			}
		}

		static Lime.WindowInput Input { get { return The.Window.Input; } }

		static Widget speedUpCheckWidget;
		static bool speedUp;

		/// <summary>
		/// Setting through the property keeps the checkbox mark in step; writing the speedUp field
		/// directly does not.
		/// </summary>
		public static bool SpeedUp
		{
			get
			{
				return speedUp;
			}
			set
			{
				speedUp = value;
				speedUpCheckWidget.Visible = speedUp;
			}
		}

		/// <summary>
		/// Created by ShowNavigatorTask; OnModelCurrentItem reads its Highlight child, so it must
		/// exist before a model reports a current item.
		/// </summary>
		static TreeInspector treeInspector;
		static ListView nodesListView;

		public static bool Initialized = false;
		/// <summary>
		/// Alerts raised during the current stretch above the threshold; capped at 3 and reset once
		/// memory drops back.
		/// </summary>
		static int memoryLeakAlerts = 0;
		/// <summary>
		/// Compared with managed memory divided by 1024, which the log message labels KB: 1024 *
		/// 260 = 266240, so readings above that count as a leak.
		/// </summary>
		static long memoryLeakThreshold = 1024 * 260;
		/// <summary>
		/// Stays set for the rest of the run, adds #MemoryLeak to the server log, and is cleared in
		/// OnTestStopped.
		/// </summary>
		static bool memoryLeakDetected = false;
		public static bool AutoShowingDebugInfoWhenMemoryLeaks = false;

		/// <summary>
		/// Values stored with set_environment_var; static, so they survive from one test to the
		/// next until clear_envitonment replaces the dictionary.
		/// </summary>
		static Dictionary<string, Lisp.Node> environmentVariables = new Dictionary<string, Lisp.Node>();

		/// <summary>
		/// Builds the overlay, hooks console output and missing textures, and registers the script
		/// functions; Update and every button handler depend on this setup, and a second call would
		/// wrap the already wrapped console writers again.
		/// </summary>
		public static void Init()
		{
			flowScene = Node.Load<Frame>("Testing/flow_tests");
			testsScene = flowScene.FindNode("TestsGroup") as Frame;
			intrusionScene = flowScene.FindNode("IntrusionGroup") as Frame;
			// The intrusion dialog stays out of the tree until IntrusionTask inserts it.
			intrusionScene.Unlink();

			// Each button stores its choice and then closes the dialog, releasing the input scope
			// IntrusionTask restricted; IntrusionTask polls intrusionAction and resumes on its
			// next check.
			Action hideIntrusionScene = () =>
			{
				intrusionScene.Input.DerestrictScope();
				intrusionScene.Unlink();
			};

			intrusionScene["BtnAbort"].Clicked = () =>
			{
				intrusionAction = IntrusionAction.Abort;
				hideIntrusionScene();
			};

			intrusionScene["BtnSkip"].Clicked = () =>
			{
				intrusionAction = IntrusionAction.Skip;
				hideIntrusionScene();
			};

			intrusionScene["BtnRetry"].Clicked = () =>
			{
				intrusionAction = IntrusionAction.Retry;
				hideIntrusionScene();
			};

			// Script functions are registered before any test can be parsed or run.
			ExtendLispEnv();

			tasks = new TaskList();
			// Receives each complete console line, line ending included, from the OutputScanner
			// wrappers; audio warnings count toward failure, and "[bot]" lines are copied into the
			// Lisp log buffer posted with the result.
			Action<string> onConsoleWriteLine = str =>
			{
				if (str.Contains("Missing audio file"))
				{
					Lisp.Log(str, fail: false);
					detectedMissingAudioFile = true;
				}

				if (str.StartsWith("[bot]"))
				{
					Lisp.LogToBuffer(str);
				}
			};

			var currentOut = Console.Out;
			Console.WriteLine("Default console output: {0}", currentOut.GetType());
			var scanner = new OutputScanner(currentOut.Encoding, onConsoleWriteLine);
			// Output now goes to both the original writer and a scanner; for example
			// Console.WriteLine("[bot] step") reaches the scanner char by char, and at the newline
			// the callback gets "[bot] step" plus the line ending.
			Console.SetOut(new DoubleWriter(currentOut, scanner));

			var currentError = Console.Error;
			var errorScanner = new OutputScanner(currentError.Encoding, onConsoleWriteLine);
			// Standard error is wrapped the same way and feeds the same callback.
			Console.SetError(new DoubleWriter(currentError, errorScanner));

			// Missing textures that pass the filter are logged as warnings, mark the run failed,
			// and optionally trigger the alert.
			TexturePool.TextureMissing += path =>
			{
				if (WillWarnAboutMissingTexture(path))
				{
					Lisp.Log(string.Format("[Warning] missing texture `{0}`", path), fail: false);
					detectedMissingTexture = true;

					if (DrawAttensionOnMissingTexture)
					{
						AttractQAEngineer();
					}
				}
			};

			// Overlay container: layer 99 draws it above the game, and the Id starting with SKIP
			// keeps FindSingleNodeByText from matching or descending into the test UI itself.
			var metaContainer = new Widget();
			metaContainer.Nodes.Add(flowScene);
			metaContainer.Layer = 99;
			metaContainer.Id = "SKIP_flow_testing";
			The.World.AddNode(metaContainer);

			// Popup strip 800 by 40 at X 300, with a black backdrop at alpha 180 of 255 behind
			// 1.5x text; hidden until the overlay or a test shows it.
			popupText = new RichText();
			popupFrame = new Frame();
			popupFrame.Visible = false;
			var popupFrameImage = new Image();
			popupFrame.AddNode(popupText);
			popupFrame.AddNode(popupFrameImage);

			popupText.Anchors = Anchors.LeftRightTopBottom;
			popupFrameImage.Anchors = Anchors.LeftRightTopBottom;
			popupFrame.X = 300;
			popupFrame.Size = new Vector2(800, 40);
			popupFrameImage.Blending = Blending.Alpha;
			popupFrameImage.Color = new Color4(0, 0, 0, 180);
			popupText.Text = "";
			popupText.Scale = new Vector2(1.5f, 1.5f);

			metaContainer.AddNode(popupFrame);

			// Script print output replaces the popup text rather than appending to it.
			Lisp.onPrint = (t) =>
			{
				popupText.Text = t;
			};

			// Rows for the tests; UpdateTestList fills it from the tests list.
			nodesListView = new ListView(flowScene["Items"] as Frame, ScrollDirection.Vertical, false);

			var speedUpCheck = ((Node)flowScene["CheckBoxFast"]).AsWidget;
			speedUpCheck["BoosterHighlight"].Visible = false;
			speedUpCheck["Text"].Text = "Fast";
			speedUpCheckWidget = speedUpCheck["Check"];
			speedUpCheckWidget.Visible = SpeedUp;
			(speedUpCheck["CheckBox"] as Button).Clicked = () =>
			{
				SpeedUp = !SpeedUp;
			};

			// Stop acts only during a run, and aborts so no failure jingle plays.
			flowScene["BtnStop"].Clicked = () =>
			{
				if (Running)
				{
					Fail("User cancelled", abort: true);
				}
			};

			// The Time and Time2 spinners started here are stopped by LoadTests when the list
			// arrives.
			flowScene["BtnDownloadTests"].Clicked = () =>
			{
				flowScene["Time"].RunAnimation("Start");
				tasks.Add(LoadTestsFromServer());
			};

			flowScene["BtnDownloadBundle"].Clicked = () =>
			{
				flowScene["Time2"].RunAnimation("Start");
				tasks.Add(LoadTestsFromBundle());
			};

			flowScene["BtnInspector"].Clicked = () =>
			{
				tasks.Add(ShowNavigatorTask());
			};

			// Initialized gates Update, so nothing runs before the overlay exists.
			flowScene["BtnClose"].Clicked = ToggleTestsScene;
			Initialized = true;
		}

		/// <summary>
		/// Returns false for passport stamp and watermark paths and for the listed paths, so those
		/// never count as missing; "Shell/Passport.LOD/Stamps/A" is ignored, while any unlisted
		/// path warns.
		/// </summary>
		static bool WillWarnAboutMissingTexture(string path)
		{
			var tempMissingPaths = new[]
			{
				"Shell/Logo/CN/Hand",
				"Shell/Logo/KR/Full",
				"Shell/Logo/JP/Full",
				"Shell/Logo/CN/Logo",
				"Shell/Passport.LOD/Tier01",
				"Shell/Passport.LOD/Tier02",
				"Shell/Passport.LOD/Tier03",
				"Shell/Passport.LOD/Sticker100percent",
				"Shell/Passport.LOD/Postage/Sydney/04"
			};
			return !path.StartsWith("Shell/Passport.LOD/Stamps/") &&
				   !path.StartsWith("Shell/Passport.LOD/WaterMarks/") &&
				   !tempMissingPaths.Contains(path);
		}

		/// <summary>
		/// Toggles through a task so the change is ordered with other overlay animations; showState
		/// only flips once that task runs.
		/// </summary>
		static void ToggleTestsScene()
		{
			tasks.Add(ToggleTestsSceneTask(!showState));
		}

		static void ShowTestsScene()
		{
			tasks.Add(ToggleTestsSceneTask(true));
		}

		static void HideTestsScene()
		{
			tasks.Add(ToggleTestsSceneTask(false));
		}

		/// <summary>
		/// Opens the overlay first, then builds a tree inspector over the whole scene root and puts
		/// it at the front of The.World's children with layer 99.
		/// </summary>
		static IEnumerator<object> ShowNavigatorTask()
		{
			yield return ToggleTestsSceneTask(true);
			var model = new NodeTreeModel { Root = The.World.GetRoot() };
			treeInspector = new TreeInspector(model);
			treeInspector.baseRoot.Layer = 99;
			The.World.Nodes.Insert(0, treeInspector.baseRoot);
			treeInspector.OnPick = OnNavigatorPick;
			model.OnCurrent = OnModelCurrentItem;
		}

		/// <summary>
		/// Fits the Highlight mark over the chosen widget in world space: the transformed x axis
		/// gives the rotation, and undoing it leaves only scale, so the mark gets the scaled size
		/// plus the angle. Example: a widget rotated 90 degrees at scale 2 maps (1,0) to (0,2), the
		/// angle is pi/2, mark.Rotation is 90 and mark.Size is twice wnode.Size. Non-widgets are
		/// ignored.
		/// </summary>
		public static void OnModelCurrentItem(Lime.Node node)
		{
			var wnode = node as Widget;
			if (wnode == null)
			{
				return;
			}

			var mark = treeInspector.baseRoot["Highlight"];
			mark.Position = wnode.CalcPositionInSpaceOf(mark.ParentWidget);
			var mtx = wnode.LocalToWorldTransform;
			// Direction of the widget's x axis with the translation removed.
			var nnn = (mtx.TransformVector(new Vector2(1, 0)) - mtx.T).Normalized;
			float angle = (float)Math.Atan2(nnn.Y, nnn.X);
			var unmtx = Matrix32.Rotation(-angle);
			mtx = mtx * unmtx;
			mark.Size = mtx.TransformVector(wnode.Size) - mtx.T;
			mark.Rotation = Mathf.RadToDeg * angle;
			mark.Pivot = wnode.Pivot;
		}

		/// <summary>
		/// Hands the inspector a flat model, then waits until Update sees a touch begin and clears
		/// picking; the widgets under that touch become the model's nodes and are stashed on the
		/// server.
		/// </summary>
		static IEnumerable<object> OnNavigatorPick(TaskResult<ITreeInspectorModel> pickedModel)
		{
			var newModel = new WidgetFlatModel();
			pickedModel.Value = newModel;
			picking = true;
			while (picking)
			{
				yield return 0;
			}
			newModel.OnCurrent = OnModelCurrentItem;

			newModel.Nodes = NodesUnderPosition(The.World, Input.GetTouchPosition(0)).ToList();

			// Draining the iterator here runs the whole request, wait loop included, before this
			// step returns.
			foreach (var step in SendNodesToServer(newModel.Nodes).ToList())
			{
			}
		}

		static string SerializeObject(object obj)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
		}

		static T DeserializeObject<T>(string str) where T : class
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(str);
		}

		/// <summary>
		/// Posts a plain-text dump, one line for the mouse position and one "[Type] path$" line per
		/// node, under action "stash"; the response is only logged, and a failed request is
		/// ignored.
		/// </summary>
		static IEnumerable<object> SendNodesToServer(List<Node> nodes)
		{
			var data = "[MousePosition] " + Input.MousePosition.ToString() + "\n";
			foreach (var n in nodes)
			{
				data += "[" + n.GetType()?.ToString() + "] " + Toolbox.CalcNodePath(n) + "$\n";
			}

			var testsData = new Dictionary<string, string>();
			testsData["action"] = "stash";
			testsData["data"] = data;

			var req = HTTP.Send(new HTTP.RequestSettings
			{
				URI = ServerAddress,
				Data = Encoding.UTF8.GetBytes(SerializeObject(testsData)),
				Method = "POST",
			});
			while (!req.IsDone)
			{
				yield return 0;
			}
			if (HTTP.IsSuccess(req))
			{
				string respStr = Encoding.UTF8.GetString(req.Response.Data);
				Logger.Write(respStr);
			}
		}

		/// <summary>
		/// Passes the wrapped task to the task list as a single nested step, so the returned Task
		/// ends when the wrapped one does.
		/// </summary>
		static IEnumerator<object> WakeLockWrap(IEnumerator<object> task)
		{
			yield return task;
		}

		/// <summary>
		/// Asks for the test list, then fetches each named test in turn into one dictionary before
		/// handing it to LoadTests. When the list request fails, the shown list is emptied and an
		/// alert with its own input scope appears.
		/// </summary>
		static IEnumerator<object> LoadTestsFromServer()
		{
			var cacheDir = Toolbox.GetDataDirectory(DataDirectoryType.Cache);

			// request list of tests
			Dictionary<string, string> testsData = new Dictionary<string, string>();
			testsData["action"] = "get_test_list";
			Logger.Write("send request");
			var request = HTTP.Send(ServerAddress, "POST", Encoding.UTF8.GetBytes(SerializeObject(testsData)));
			Logger.Write("loading tests");
			while (!request.IsDone)
			{
				yield return 0;
			}
			Logger.Write("got responce");
			if (!HTTP.IsSuccess(request))
			{
				LoadTests(new Dictionary<string, string>());
				var ALERT = new AlertDialog($"Can't connect to {ServerAddress}. Tests list won't be loaded", Layer.Alert);
				ALERT.RootLayer = 99;
				ALERT.Root.Input.RestrictScope();
				ALERT.Closed += ALERT.Root.Input.DerestrictScope;
				yield break;
			}
			Logger.Write("responce success");

			var response = Encoding.UTF8.GetString(request.Response.Data);
			var testList = DeserializeObject<Dictionary<string, object>>(response);
			var testDictionary = new Dictionary<string, string>();
			// Cleared so only a utils.txt in this download sets it.
			Lisp.Utils = "";
			// The response is read as an object whose "data" array holds objects, each with a
			// "test_name" string.
			foreach (var tstObj in testList["data"] as System.Collections.IEnumerable)
			{
				string testName = (tstObj as Newtonsoft.Json.Linq.JToken).ToObject<Dictionary<string, string>>()["test_name"].ToString();
				// Each nested fetch must finish before the next name is read, since the dictionary
				// is used right after the loop.
				yield return LoadTestFromServer(testName, testDictionary);
			}
			LoadTests(testDictionary);
		}

		/// <summary>
		/// Fetches one test's text; a failed request leaves putToDict untouched, which callers
		/// treat as not found. A repeated name overwrites the earlier text.
		/// </summary>
		static IEnumerator<object> LoadTestFromServer(string testName, Dictionary<string, string> putToDict)
		{
			var testsData = new Dictionary<string, string>();
			testsData.Add("action", "get_test");
			testsData.Add("test_name", testName);
			var request = HTTP.Send(ServerAddress, "POST", Encoding.UTF8.GetBytes(SerializeObject(testsData)));
			while (!request.IsDone)
			{
				yield return 0;
			}

			if (!HTTP.IsSuccess(request))
			{
				yield break;
			}

			var response = Encoding.UTF8.GetString(request.Response.Data);
			var tests = DeserializeObject<Dictionary<string, string>>(response);
			// The "data" string is turned into bytes and read back as text.
			using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(tests["data"]))))
			{
				var testString = reader.ReadToEnd();
				putToDict[testName] = testString;
				// The shared helper script is recognized by name in any letter case and kept in
				// Lisp.Utils.
				if (testName.Equals("utils.txt", StringComparison.InvariantCultureIgnoreCase))
				{
					Lisp.Utils = testString;
				}
			}
		}

		/// <summary>
		/// Loads every .txt under Testing/Tests/ in the current asset bundle; keys are file names,
		/// and LoadTests strips the extension for display.
		/// </summary>
		static IEnumerator<object> LoadTestsFromBundle()
		{
			var bundleTests = new Dictionary<string, string>();
			var paths = Lime.AssetBundle.Current.EnumerateFiles();
			var testScriptsPaths = (from path in paths
									where path.StartsWith("Testing/Tests/") && path.EndsWith(".txt")
									select path).ToList();
			foreach (var path in testScriptsPaths)
			{
				yield return LoadTestFromBundle(path, bundleTests);
			}
			LoadTests(bundleTests);
		}

		/// <summary>
		/// A missing file ends silently; putToDict.Add throws if two paths share a file name.
		/// </summary>
		static IEnumerator<object> LoadTestFromBundle(string testPath, Dictionary<string, string> putToDict)
		{
			if (!AssetBundle.Current.FileExists(testPath))
			{
				yield break;
			}

			string testText;
			using (var stream = AssetBundle.Current.OpenFile(testPath, FileMode.Open))
			{
				testText = new StreamReader(stream).ReadToEnd();
			}

			var testName = Path.GetFileName(testPath);
			putToDict.Add(testName, testText);

			if (testName.Equals("utils.txt", StringComparison.InvariantCultureIgnoreCase))
			{
				Lisp.Utils = testText;
			}
			Logger.Write(testPath);
			yield return null;
		}

		/// <summary>
		/// The fast flag writes the speedUp field directly, so the checkbox mark is not refreshed;
		/// fast = false keeps whatever was set before.
		/// </summary>
		public static void LoadAndRunTestFromServer(string testName, bool fast)
		{
			if (fast)
			{
				speedUp = true;
			}
			tasks.Add(LoadAndRunTestTask(testName, LoadTestFromServer, unreachableTestMessageFormatted: "{0} test script is not found, please check your internet connection and script name"));
		}

		public static void LoadAndRunTestFromBundle(string testName, bool fast)
		{
			if (fast)
			{
				speedUp = true;
			}
			// Bundle names are relative to Testing/Tests/, so "login.txt" opens
			// "Testing/Tests/login.txt".
			tasks.Add(LoadAndRunTestTask(testName, (fileName, putToDict) => LoadTestFromBundle("Testing/Tests/" + fileName, putToDict), unreachableTestMessageFormatted: "{0} test script is not found in the bundle, please check script name"));
		}

		/// <summary>
		/// Loads utils.txt first when Lisp.Utils is empty, then the named test, parses it and runs
		/// it; if either load comes back missing, an alert naming the test appears and nothing
		/// runs. The test is not added to the list and currentTestIdx is left as it is, normally
		/// -1, so OnTestStopped takes its early path and posts no result.
		/// </summary>
		public static IEnumerator<object> LoadAndRunTestTask(string testName, Func<string, Dictionary<string, string>, IEnumerator<object>> onLoadTest, string unreachableTestMessageFormatted)
		{
			var _toDict = new Dictionary<string, string>();
			// load and parse test
			if (string.IsNullOrEmpty(Lisp.Utils))
			{
				yield return onLoadTest("utils.txt", _toDict);
				if (!_toDict.ContainsKey("utils.txt"))
				{
					new AlertDialog(string.Format(unreachableTestMessageFormatted, testName), Layer.Alert);
					yield break;
				}
			}

			yield return onLoadTest(testName, _toDict);
			string testString;
			if (!_toDict.TryGetValue(testName, out testString))
			{
				new AlertDialog(string.Format(unreachableTestMessageFormatted, testName), Layer.Alert);
				yield break;
			}
			var parsed = Lisp.Parse(testString);
			var test = new Test { Name = testName, Node = parsed };
			RunTest(test);
		}

		/// <summary>
		/// Does nothing when already in the requested state. Showing pauses the test first; if the
		/// show/hide animation is still running it returns with Paused possibly set and showState
		/// unchanged. Otherwise it starts the animation, traps input in the overlay while shown,
		/// and unpauses on hide.
		/// </summary>
		static IEnumerator<object> ToggleTestsSceneTask(bool show = true)
		{
			if (show == showState)
			{
				yield break;
			}

			Debug.Write("tests: " + (show ? "Show" : "Hide"));

			// Non-short-circuit & on two bools; same result as && here.
			if (!Paused & show)
			{
				Paused = true;
			}

			if (testsScene.DefaultAnimation.IsRunning)
			{
				yield break;
			}

			tasks.Add(AnimShowHide(!show));
			showState = show;
			popupFrame.Visible = showState;
			if (showState)
			{
				flowScene.Input.RestrictScope();
			}
			else
			{
				flowScene.Input.DerestrictScope();
			}
			if (Paused && !showState)
			{
				Paused = false;
			}
		}

		/// <summary>
		/// The parameter is true for hiding: true plays "Hide" and then sets the arrow text to
		/// &gt;&gt;, false plays "Show" and sets &lt;&lt;. The text changes only after the yielded
		/// scene step.
		/// </summary>
		static IEnumerator<object> AnimShowHide(bool showState)
		{
			testsScene.RunAnimation(showState ? "Hide" : "Show");
			yield return testsScene;
			(flowScene.FindNode("Text") as RichText).Text = showState ? "&gt;&gt;" : "&lt;&lt;";
		}

		static void AttractQAEngineer(bool fail = true)
		{
			tasks.Add(AttractQAEngineerTask(fail));
		}

		static Sound alertSound;

		/// <summary>
		/// True before any alert has played and once the last one has stopped; keeps alerts from
		/// overlapping and spaces out the memory warnings.
		/// </summary>
		static bool IsAlertReady()
		{
			return alertSound == null || alertSound.IsStopped;
		}

		/// <summary>
		/// Saves and stops the current music, plays the fail or win jingle, waits until it ends,
		/// then restores the music; alertSound is what IsAlertReady polls.
		/// </summary>
		static IEnumerator<object> PlayAlertTask(bool fail = true)
		{
			string alertSoundName = fail ? "JingleGameOver" : "Win";
			The.SoundManager.PushMusic();
			The.SoundManager.StopMusic(0.0f);
			alertSound = The.SoundManager.PlayJingle(alertSoundName);
			while (!alertSound.IsStopped)
			{
				yield return null;
			}
			The.SoundManager.PopMusic();
		}

		/// <summary>
		/// A request arriving while a jingle plays is dropped, not queued.
		/// </summary>
		static IEnumerator<object> AttractQAEngineerTask(bool fail = true)
		{
			if (IsAlertReady())
			{
				tasks.Add(PlayAlertTask(fail));
				yield return null;
			}
		}

		/// <summary>
		/// Always reports iOS; the value is appended to the server test name.
		/// </summary>
		private static string GetDeviceName()
		{
			return "iOS";
		}

		/// <summary>
		/// Finishes a run. Without a list index or a task it only clears run state, and only when a
		/// task existed. Otherwise it marks the list row Pass or Fail, sets the popup colour, plays
		/// the matching jingle unless aborting, posts a log_test record and resets the flags, speed
		/// settings and log buffer.
		/// </summary>
		static void OnTestStopped(bool abort = false)
		{
			if (currentTestIdx == -1 || currentTask == null)
			{
				if (currentTask != null)
				{
					currentTask = null;
					Paused = false;
					Running = false;
				}
				return;
			}

			Widget result = nodesListView[currentTestIdx].FindNode("Result").AsWidget;
			result.Visible = true;

			// Missing textures or audio make the row show Fail, while the server tag below uses
			// only the script failure and Lisp warnings and reports the rest as extra tags.
			bool failed = currentTestFailed || Lisp.WarningsPresent || detectedMissingTexture || detectedMissingAudioFile;

			result.RunAnimation(failed ? "Fail" : "Pass");

			if (failed)
			{
				popupFrame.Color = new Color4(255, 0, 0, 255);
				popupText.Text = "THERE WERE WARNINGS";
				if (!abort)
				{
					AttractQAEngineer();
				}
			}
			else
			{
				popupFrame.Color = new Color4(255, 255, 0, 255);
				popupText.Text = "";
				AttractQAEngineer(false);
			}


			DateTime endTime = DateTime.Now;
			var dur = endTime - startTime;
			// Hours include whole days: 1 day 2 h 5 min 9 s gives "26h 5m 9s".
			string durStr = string.Format("{0}h {1}m {2}s", dur.Days * 24 + dur.Hours, dur.Minutes, dur.Seconds);

			var fullTestTime = string.Format("[StartTime] : {0}\n[EndTime]   : {1}\n[Duration]  : {2}\n[StartWith] : delta =  {3}, update = {4}\n",
				startTime.ToString("HH:mm:ss"), endTime.ToString("HH:mm:ss"), durStr, frameDeltaBeforeStart, updateIterationCountBeforeStart);

			// Example name: "login#Pass#MissingTexture#<platform>#iOS" for a clean script run that
			// hit a missing texture.
			var data = new Dictionary<string, string>
			{
				{"action", "log_test"},
				{"test_name", $"{tests[currentTestIdx].Name}#{(currentTestFailed || Lisp.WarningsPresent ? "Fail" : "Pass")}"
					+ (detectedMissingTexture ? "#MissingTexture" : "") + (detectedMissingAudioFile ? "#MissingAudioFile" : "")
					+ (memoryLeakDetected ? "#MemoryLeak" : "") + $"#{Lime.Application.Platform}#{GetDeviceName()}"},
				{"data", fullTestTime + Lisp.LogBuffer},
			};

			// Flags are cleared before the send so the next run starts clean; the POST is not
			// awaited.
			detectedMissingAudioFile = false;
			detectedMissingTexture = false;
			memoryLeakDetected = false;
			currentTestFailed = false;
			HTTP.Send(ServerAddress, "POST", SerializeObject(data));

			currentTestIdx = -1;
			currentTask = null;
			Paused = false;
			Running = false;
			Lisp.LogBuffer = "";
			FrameDeltaTime = 16;
			UpdateIterationCount = 10;
		}


		/// <summary>
		/// Choice made in the intrusion dialog; None means the dialog is still waiting.
		/// </summary>
		enum IntrusionAction
		{
			Abort,
			Retry,
			Skip,
			None
		}

		static IntrusionAction intrusionAction;
		/// <summary>
		/// Shown when a script cannot find a widget: plays the fail jingle, puts the dialog in
		/// front at layer 99, traps input in it and polls every 16 ms until a button is pressed.
		/// Abort fails the test; Retry turns SpeedUp off, waits 10, turns it back on and re-runs
		/// the last script function through Lisp.ReevalLastFun; Skip just returns so the caller
		/// continues.
		/// </summary>
		static IEnumerable<object> IntrusionTask(string message)
		{
			AttractQAEngineer(/* fail = */ true);
			The.World.Nodes.Insert(0, intrusionScene);
			intrusionScene.Position = The.World.GlobalCenter;
			intrusionScene.Layer = 99;
			intrusionScene.Input.RestrictScope();
			intrusionScene["TextFailMessage"].Text
				= message;
			intrusionAction = IntrusionAction.None;
			while (intrusionAction == IntrusionAction.None)
			{
				yield return 16 / 1000f;
			}

			switch (intrusionAction)
			{
				case IntrusionAction.Abort:
					Fail(message, abort: true);
					break;
				case IntrusionAction.Retry:
					SpeedUp = false;
					yield return 10f;
					// SpeedUp ends up on after a retry, whatever it was before.
					SpeedUp = true;
					foreach (object step in Lisp.ReevalLastFun())
					{
						yield return step;
					}
					break;
				case IntrusionAction.Skip:
				default:
					yield break;
			}
		}

		/// <summary>
		/// Outer driver for one script run: records the start time and speed settings for the
		/// report, clears Lisp warnings, then advances the evaluation one step per pass. While
		/// Paused it yields 1.0 without advancing. An exception from the script becomes Fail with
		/// its text. Only numeric steps are passed up to the task list; other values, such as a
		/// function's result node, are consumed in the same pass.
		/// </summary>
		static IEnumerator<object> WrapEval(IEnumerable<object> eval)
		{
			startTime = System.DateTime.Now;
			frameDeltaBeforeStart = FrameDeltaTime;
			updateIterationCountBeforeStart = UpdateIterationCount;

			Lisp.WarningsPresent = false;
			var next = eval.GetEnumerator();
			bool stop = false;

			do
			{
				if (Paused)
				{
					yield return 1.0f;
					continue;
				}

				try
				{
					stop = !next.MoveNext();
				}
				catch (Exception e)
				{
					stop = true;
					Fail(e.ToString());
				}

				if (!stop)
				{
					var step = next.Current;
					if (Lisp.IsNumber(step))
					{
						yield return step;
					}
				}
			}
			while (!stop);

			// Normal end of the script: report, then show the overlay again.
			OnTestStopped();
			ShowTestsScene();
		}

		/// <summary>
		/// Replaces the list from file-name/text pairs; a script that fails to parse is logged and
		/// left out, so one bad file does not block the rest. Names lose their extension and are
		/// sorted.
		/// </summary>
		static void LoadTests(Dictionary<string, string> testTexts)
		{
			tests.Clear();
			foreach (var testText in testTexts)
			{
				try
				{
					var parsed = Lisp.Parse(testText.Value);
					tests.Add(new Test { Name = Path.GetFileNameWithoutExtension(testText.Key), Node = parsed });
				}
				catch (Exception e)
				{
					Logger.Write(testText.Key + " load test error:\n" + e.ToString());
				}
			}

			tests = tests.OrderBy(t => t.Name).ToList();

			UpdateTestList();

			flowScene["Time"].DefaultAnimation.IsRunning = false;
			flowScene["Time2"].DefaultAnimation.IsRunning = false;
		}

		/// <summary>
		/// Logs the message with the script position and shows it, disposes the running task and
		/// marks it failed, then finishes the run and reopens the overlay. A null message skips the
		/// logging, as when a list click interrupts a run.
		/// </summary>
		static void Fail(string message = null, bool abort = false)
		{
			if (message != null)
			{
				Lisp.Log("[ERROR]:" + Lisp.AddCodePosition(message), fail: true);
				popupText.Text = message;
			}
			if (currentTask != null)
			{
				currentTask.Dispose();
				currentTestFailed = true;
			}
			OnTestStopped(abort);
			ShowTestsScene();
		}

		/// <summary>
		/// Prefixes the current script function name, e.g. "click: Unable to find widget: BtnPlay".
		/// </summary>
		static string CantFindMsg(string name)
		{
			return $"{Lisp.CurrentLambdaName()}: Unable to find widget: {name}";
		}

		/// <summary>
		/// Running is set before the task starts so the update hook and simulator count are active;
		/// the returned Task is kept so Fail can dispose it.
		/// </summary>
		static void RunTest(Test test)
		{
			Running = true;
			currentTask = tasks.Add(WakeLockWrap(WrapEval(Lisp.Eval(test.Node))));
		}

		const int defaultFrameDeltaTime = 16;
		const int defaultUpdateInterationCount = 10;
		const float defaultTimeout = 3f;
		const float defaultDeltaTimeout = 0.2f;

		// time measurement
		static System.DateTime startTime;
		static float frameDeltaBeforeStart;
		static float updateIterationCountBeforeStart;

		/// <summary>
		/// World update hook installed while Running: when cheats are on, SpeedUp is set and the
		/// test is not paused, each frame uses FrameDeltaTime ms per step and UpdateIterationCount
		/// steps, so 16 and 10 give delta 0.016 and 10 iterations; otherwise the engine's values
		/// stand.
		/// </summary>
		static void CalculatingWorldUpdatingParameters(ref float delta,
			ref int iterationsCount, ref bool isTimeQuantized)
		{
			if (Toolbox.CheatsEnabled() && Running && SpeedUp && !Paused)
			{
				delta = FrameDeltaTime * 0.001f;
				iterationsCount = UpdateIterationCount;
			}
		}

		/// <summary>
		/// Set while the navigator waits for a pick; Update clears it on the next touch begin.
		/// </summary>
		static bool picking = false;

		/// <summary>
		/// Per-frame entry point, a no-op until Init has run. Tasks advance first, then input
		/// playback, which runs only during an unpaused test, so simulated clicks stall while
		/// paused.
		/// </summary>
		public static void Update(float dt)
		{
			if (!Initialized)
			{
				return;
			}

			tasks.Update(dt);

			if (Running && !Paused)
			{
				InputRecorder.Update(dt);
			}

			if (picking && Input.WasTouchBegan(0))
			{
				picking = false;
			}

			if (WasTestsHotspotClicked())
			{
				ToggleTestsScene();
			}

			// Runs every frame, test or not. Above the threshold up to 3 alerts are counted, each
			// only when no jingle is playing, and only the first goes to the Lisp log as a
			// failure; dropping below resets the count so a later rise warns again.
			long managedMemory = The.Application.GetManagedMemoryUsage() / 1024;
			if (managedMemory > memoryLeakThreshold)
			{
				memoryLeakDetected = true;
				if (memoryLeakAlerts < 3)
				{
					if (IsAlertReady())
					{
						string message = string.Format("[MemoryLeak]: detected possible memory leak: {0} KB", managedMemory);
						if (memoryLeakAlerts == 0)
						{
							Lisp.Log(message, fail: true);
						}
						memoryLeakAlerts++;
						Logger.Write(message);
					}
				}

				if (AutoShowingDebugInfoWhenMemoryLeaks)
				{
					The.Application.DebugOverlayManager.CurrentMode = new Match.Overlay.Modes.Testing();
				}
			}
			else
			{
				memoryLeakAlerts = 0;
			}

			// F8 prints the widgets under the mouse and stashes the nodes under the first touch on
			// the server, all within this frame.
			if (The.Window.Input.WasKeyPressed(Key.F8))
			{
				PrintWidgetsUnderPosition(Input.MousePosition);
				foreach (var m in SendNodesToServer(NodesUnderPosition(The.World, Input.GetTouchPosition(0)).ToList()))
				{
				}
			}
		}

		/// <summary>
		/// Adds a cheat menu section whose single item toggles the overlay.
		/// </summary>
		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("Flow Testing");

			section.Item("Toggle tests scene", ToggleTestsScene);

			return section;
		}

		/// <summary>
		/// F7 toggles the overlay, but only when cheats are enabled.
		/// </summary>
		static bool WasTestsHotspotClicked()
		{
			return Globals.CheatsEnabled && The.Window.Input.WasKeyPressed(Key.F7);
		}

		private static void PrintWidgetsUnderPosition(Vector2 position)
		{
			Logger.Write("---------------------------------------");
			Logger.Write("[MousePosition] " + Input.MousePosition.ToString() + "\n");
			foreach (var n in NodesUnderPosition(The.World, position).ToList())
			{
				Console.WriteLine(Toolbox.CalcNodePath(n));
			}
			Logger.Write("---------------------------------------");
		}

		/// <summary>
		/// Depth-first, parent before children: yields every widget whose LocalHitTest passes at
		/// position, while non-widgets only pass the search on. A Viewport3D is handled in place of
		/// its children: meshes are ray hit-tested, and each WidgetAdapter3D's plane hit is mapped
		/// into its widget's space and searched recursively.
		/// </summary>
		static IEnumerable<Node> NodesUnderPosition(Node next, Vector2 position)
		{
			if (next != null)
			{
				var viewport3D = next as Viewport3D;
				if (viewport3D != null)
				{
					var meshes = viewport3D.Descendants.OfType<Mesh3D>();
					foreach (var mesh in meshes)
					{
						var c = new HitTestArgs(viewport3D.ScreenPointToRay(position));
						var mesh3DHitTestTarget = mesh.HitTestTarget;
						// Hit testing needs HitTestTarget on, so it is forced for the test and
						// restored afterwards.
						mesh.HitTestTarget = true;
						if (DefaultPresenter.Instance.PartialHitTest(mesh, ref c))
						{
							yield return mesh;
						}
						mesh.HitTestTarget = mesh3DHitTestTarget;
					}

					var adapters = viewport3D.Descendants.OfType<WidgetAdapter3D>();
					foreach (var adapter in adapters)
					{
						var plane = adapter.GetPlane();
						var ray = viewport3D.ScreenPointToRay(position);
						float? hitDistance = ray.Intersects(plane);
						if (!hitDistance.HasValue)
						{
							continue;
						}

						var invert = adapter.GlobalTransform;
						invert = invert.CalcInverted();
						// The world hit point goes through the adapter's inverted global transform
						// into local space, and Y is flipped to match widget coordinates.
						Vector2 localPosition = (Vector2)invert.TransformVector(ray.Position + ray.Direction * hitDistance.Value) * new Vector2(1f, -1f);
						foreach (Node hit in NodesUnderPosition(adapter.Widget, localPosition))
						{
							yield return hit;
						}
					}
					// Ordinary children of the viewport are not searched.
					yield break;
				}

				if (next.AsWidget != null && next.AsWidget.LocalHitTest(position))
				{
					yield return next;
				}

				foreach (Node child in next.Nodes)
				{
					foreach (Node hit in NodesUnderPosition(child, position))
					{
						yield return hit;
					}
				}

				yield break;
			}
		}

		/// <summary>
		/// Rebuilds one clone of ItemTemplate per test, stacked 32 units apart from 32, so the
		/// third test sits at Y 96. Clicking a row fails any running test, records its index, hides
		/// the overlay and starts it.
		/// </summary>
		static void UpdateTestList()
		{
			var itemTemplate = flowScene.FindNode("ItemTemplate").AsWidget;

			nodesListView.Clear();
			for (var i = 0; i < tests.Count; i++)
			{
				var itemClone = itemTemplate.DeepCloneFast().AsWidget;
				nodesListView.Add(itemClone);

				itemClone.Y = 32 * i + 32;

				var itemText = itemClone.FindNode("Text") as RichText;
				itemText.Text = tests[i].Name;

				// Copy of the loop variable, so each handler keeps its own index.
				var iClone = i;
				itemClone.DraggableClicked(() =>
				{
					if (Running)
					{
						Fail(abort: false);
					}

					currentTestIdx = iClone;

					HideTestsScene();
					popupFrame.Visible = true;
					RunTest(tests[iClone]);
				});
			}
		}

		/// <summary>
		/// Returns the first node, depth-first from The.World, whose lower-cased path matches the
		/// lower-cased searchText as a regex; the escape script function gives literal matching.
		/// Nodes whose Id starts with SKIP are skipped with their subtrees, and nodes with a null
		/// Id are not matched but are searched through. Empty text returns null.
		/// </summary>
		public static Node FindSingleNodeByText(string searchText)
		{
			if (searchText.Length == 0)
			{
				return null;
			}

			RainbowDash.Menu.InstanciateAllButtons();

			Node result = null;

			Action<Node> walker = null;
			walker = next =>
			{
				try
				{
					if (next.Id != null && !next.Id.StartsWith("SKIP")
						&& Regex.Match(Toolbox.CalcNodePath(next).ToLower(), searchText.ToLower()).Success)
					{
						result = next;
						return;
					}
				}
				catch (Exception e)
				{
					// A pattern or path error is logged and this node's subtree abandoned; with an
					// invalid pattern every node tried logs and the result is null.
					Logger.Write(e.ToString());
					return;
				}
				// Sibling scanning stops as soon as any match is found.
				for (var i = 0; result == null && i < next.Nodes.Count; ++i)
				{
					Node n = next.Nodes[i];
					if (n.Id == null || !n.Id.StartsWith("SKIP"))
					{
						walker(n);
					}
				}
			};

			walker(The.World);

			return result;
		}

		/// <summary>
		/// Throws a script error unless exactly expectedCount arguments were given.
		/// </summary>
		static void AssertArgCount(List<Lisp.Node> l, int expectedCount)
		{
			if (l.Count != expectedCount)
			{
				throw new Lisp.Exception($"Function expects {expectedCount} argument(s) instead of {l.Count} provided");
			}
		}

		static void AsserNotNull(object o, string name)
		{
			if (o == null)
			{
				throw new Lisp.Exception($"{name} is null");
			}
		}

		#region Cheats
		/// <summary>
		/// Runs the named cheat from the cheat menu and returns true.
		/// </summary>
		static IEnumerable<object> CallCheatImpl(List<Lisp.Node> l)
		{
			RainbowDash.Menu.Cheat(l[0].AsSymbol.token);
			yield return trueNode;
		}

		static IEnumerable<object> CheatListImpl(List<Lisp.Node> l)
		{
			var cheats = RainbowDash.Menu.GetCheatList();
			yield return new Lisp.ListNode
			{
				items = cheats.Select(n => new Lisp.SymbolNode(n)).Cast<Lisp.Node>().ToList()
			};
		}

		/// <summary>
		/// Like click, but calls the button's Clicked handler instead of simulating input. Waits
		/// waitBeforeActionTime, polls for the widget for up to defaultTimeout in 0.2 s steps
		/// (about 15 polls), optionally waits the second argument in seconds, then clicks; a
		/// missing widget opens the intrusion dialog, and a non-Button throws.
		/// </summary>
		static IEnumerable<object> CallClickImpl(List<Lisp.Node> l)
		{
			yield return waitBeforeActionTime;

			string name = l.First().AsSymbol.token;
			for (float timeout = defaultTimeout, delta = defaultDeltaTimeout; timeout > 0 && FindSingleNodeByText(name) == null; timeout -= delta)
			{
				yield return delta;
			}

			if (l.Count > 1)
			{
				// Parsed with the current culture, unlike click_xy.
				yield return float.Parse(l[1].AsSymbol.token);
			}

			var node = FindSingleNodeByText(name);

			if (node == null)
			{
				foreach (object step in IntrusionTask(CantFindMsg(name)))
				{
					yield return step;
				}
			}
			else
			{
				var button = node as Button;
				if (button == null)
				{
					throw new Lisp.Exception("cheat: {0} is not a Button instance", name);
				}

				button.Clicked();
				Lisp.Log($"Call_Clicked `{node}`", fail: true);
			}

			yield return trueNode;
		}

		#endregion

		#region Clicks

		/// <summary>
		/// Two forms: (click x y) with numeric coordinates, or (click name [seconds]), which polls
		/// for the widget like call_click and clicks its global centre. The click plays as mouse
		/// and touch presses at F 0 and releases at F 1, and the function returns once
		/// InputRecorder finishes. When the widget stays missing, the intrusion dialog runs and no
		/// click or result follows.
		/// </summary>
		static IEnumerable<object> ClickImpl(List<Lisp.Node> l)
		{
			yield return waitBeforeActionTime;

			Vector2 wp = new Vector2();
			bool fail = false;

			float x, y;
			// Coordinates only when both tokens parse; a non-numeric first token short-circuits to
			// the name form.
			if (float.TryParse(l[0].AsSymbol.token, out x) && float.TryParse(l[1].AsSymbol.token, out y))
			{
				wp = new Vector2(x, y);
			}
			else
			{

				string name = l.First().AsSymbol.token;
				for (float timeout = defaultTimeout, delta = defaultDeltaTimeout; timeout > 0 && FindSingleNodeByText(name) == null; timeout -= delta)
				{
					yield return delta;
				}

				if (l.Count > 1)
				{
					yield return float.Parse(l[1].AsSymbol.token);
				}

				var node = FindSingleNodeByText(name);
				if (node == null)
				{
					foreach (object step in IntrusionTask(CantFindMsg(name)))
					{
						yield return step;
					}
					fail = true;
				}
				else
				{
					wp = node.GetGlobalCenterEx();
					Lisp.Log($"Clicking `{name}`", fail: true);
				}
			}

			if (!fail)
			{
				InputRecorder.Actions = new List<InputAction>
				{
					new InputAction {F = 0, Key = (int)Key.Mouse0, P = wp, Type = InputActionType.Press},
						new InputAction {F = 1, Key = (int)Key.Mouse0, P = wp, Type = InputActionType.Release},
						new InputAction {F = 0, Key = (int)Key.Touch0, P = wp, Type = InputActionType.Press},
						new InputAction {F = 1, Key = (int)Key.Touch0, P = wp, Type = InputActionType.Release}
				};

				InputRecorder.Playing = true;
				// Shows a click marker wherever playback clicks.
				InputRecorder.OnClick = PlaceFlowClick;
				while (InputRecorder.Playing)
				{
					yield return 0f;
				}

				Lisp.Log($"Clicked `{wp}`", fail: true);
				yield return trueNode;
			}
		}

		/// <summary>
		/// Loads the click marker into the overlay and disposes it when its animation stops.
		/// </summary>
		static void PlaceFlowClick(Vector2 wp)
		{
			var clkAnim = Node.Load<Frame>("Testing/flow_click");
			flowScene.AddNode(clkAnim);
			clkAnim.Position = wp;
			clkAnim.RunAnimation("Start");
			clkAnim.AnimationStopped += clkAnim.UnlinkAndDispose;
		}

		/// <summary>
		/// Exactly two coordinates, parsed with invariant culture so "12.5" works under any device
		/// locale.
		/// </summary>
		static IEnumerable<object> ClickXYImpl(List<Lisp.Node> l)
		{
			if (l.Count != 2)
			{
				throw new Lisp.Exception("click_xy accepts two arguments exactly");
			}

			var wp = new Vector2(float.Parse(l[0].AsSymbol.token, System.Globalization.CultureInfo.InvariantCulture), float.Parse(l[1].AsSymbol.token, System.Globalization.CultureInfo.InvariantCulture));

			InputRecorder.Actions = new List<InputAction>
			{
				new InputAction {F = 0, Key = (int)Key.Mouse0, P = wp, Type = InputActionType.Press},
				new InputAction {F = 1, Key = (int)Key.Mouse0, P = wp, Type = InputActionType.Release},
				new InputAction {F = 0, Key = (int)Key.Touch0, P = wp, Type = InputActionType.Press},
				new InputAction {F = 1, Key = (int)Key.Touch0, P = wp, Type = InputActionType.Release}
			};

			InputRecorder.Playing = true;
			InputRecorder.OnClick = PlaceFlowClick;
			while (InputRecorder.Playing)
			{
				yield return 0f;
			}

			Lisp.Log($"Clicked X:`{wp.X}`,Y:`{wp.Y}`", fail: true);
			yield return trueNode;
		}

		/// <summary>
		/// Yields the parsed number to the driver, then true.
		/// </summary>
		static IEnumerable<object> WaitImpl(List<Lisp.Node> l)
		{
			float t = float.Parse(l.First().AsSymbol.token);
			yield return t;
			yield return trueNode;
		}

		#endregion

		/// <summary>
		/// Polls for the widget: each pass searches, yields delta, then deducts it, so the result
		/// reflects the search made before the wait. Defaults give 3 s in 0.2 s steps; (await name
		/// 1 0.5) makes at most two passes. Returns true or false and logs which.
		/// </summary>
		static IEnumerable<object> AwaitImpl(List<Lisp.Node> l)
		{
			string name = l[0].AsSymbol.token;

			float timeout = defaultTimeout;
			float delta = defaultDeltaTimeout;

			if (l.Count > 1)
			{
				timeout = l[1].AsSymbol.ToFloat();
			}
			if (l.Count > 2)
			{
				delta = l[2].AsSymbol.ToFloat();
			}

			Lisp.SymbolNode result;

			do
			{
				var n = FindSingleNodeByText(name);
				yield return delta;
				timeout -= delta;
				result = n == null ? falseNode : trueNode;
			}
			while (result == falseNode && timeout > 0);

			// A full garbage collection runs after every await.
			GC.Collect();
			Lisp.Log($"Await for {name} returned {result.token}", fail: true);

			yield return result;
		}

		/// <summary>
		/// Returns the text of a RichText or SimpleText; a missing node, or a node of another type,
		/// runs the intrusion dialog, and the other-type case then returns false.
		/// </summary>
		static IEnumerable<object> TextImpl(List<Lisp.Node> l)
		{
			string name = l[0].AsSymbol.token;

			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				foreach (object step in IntrusionTask(CantFindMsg(name)))
				{
					yield return step;
				}
				yield break;
			}

			Lisp.SymbolNode result = null;
			var richext = node as RichText;
			if (richext == null)
			{
				var simpletext = node as SimpleText;
				if (simpletext == null)
				{
					foreach (object step in IntrusionTask(CantFindMsg(name)))
					{
						yield return step;
					}
				}
				else
				{
					result = new Lisp.SymbolNode(simpletext.Text);
				}
			}
			else
			{
				result = new Lisp.SymbolNode(richext.Text);
			}
			if (result != null)
			{
				Lisp.Log($"Text of `{name}` is `{result.token}`", fail: true);
				yield return result;
			}
			else
			{
				yield return falseNode;
			}
		}

		/// <summary>
		/// Fails the test with the first argument, or an empty message.
		/// </summary>
		static IEnumerable<object> FailImpl(List<Lisp.Node> l)
		{
			Fail(l.Count > 0 ? l[0].AsSymbol.token : "");
			yield return trueNode;
		}

		#region Speedup

		static IEnumerable<object> IsSpeedupImpl(List<Lisp.Node> l)
		{
			yield return SpeedUp ? trueNode : falseNode;
		}

		/// <summary>
		/// bool.Parse accepts true or false in any letter case and throws on anything else.
		/// </summary>
		static IEnumerable<object> SetSpeedUpImpl(List<Lisp.Node> l)
		{
			SpeedUp = bool.Parse(l[0].AsSymbol.token);
			yield return trueNode;
		}

		#endregion

		/// <summary>
		/// True only when the widget is globally visible and its colour alpha exceeds 10 of 255, so
		/// nearly transparent widgets count as hidden.
		/// </summary>
		static IEnumerable<object> VisibleImpl(List<Lisp.Node> l)
		{
			string name = l[0].AsSymbol.token;

			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				foreach (object step in IntrusionTask(CantFindMsg(name)))
				{
					yield return step;
				}
			}
			else
			{
				var result = node.AsWidget.GloballyVisible && node.AsWidget.Color.A > 10 ? trueNode : falseNode;
				Lisp.Log(string.Format("Visible for {0} returned {1}", name, result.token), fail: true);
				yield return result;
			}
		}

		/// <summary>
		/// Returns the widget's global centre as a two-item list of strings formatted in the
		/// current culture.
		/// </summary>
		static IEnumerable<object> PositionImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("wrong number of aruments to `position`");
			}

			string name = l[0].AsSymbol.token;

			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				foreach (object step in IntrusionTask(CantFindMsg(name)))
				{
					yield return step;
				}
				yield break;
			}

			var widget = node.AsWidget;

			var result = new Lisp.ListNode();
			result.items.Add(new Lisp.SymbolNode(widget.GlobalCenter.X.ToString()));
			result.items.Add(new Lisp.SymbolNode(widget.GlobalCenter.Y.ToString()));

			Lisp.Log(string.Format("Position for {0} returned {1}:{2}", name, result[0].ToString(), result[1].ToString()), fail: true);

			yield return result;
		}

		/// <summary>
		/// Runs another loaded test, named as in the list without extension, inline, passing its
		/// steps through so the caller resumes after it.
		/// </summary>
		static IEnumerable<object> StartTestImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("wrong number of aruments to `start_test`");
			}

			string name = l[0].AsSymbol.token;
			var test = tests.Find(t => t.Name == name);
			if (test == null)
			{
				throw new Lisp.Exception("test '{0}' is unknown", name);
			}

			foreach (var step in Lisp.Eval(test.Node))
			{
				yield return step;
			}

			yield break;
		}

		/// <summary>
		/// Sets Paused and opens the overlay; WrapEval then stops advancing the script, so this
		/// loop only continues after the overlay is hidden and Paused clears, and then returns
		/// true.
		/// </summary>
		static IEnumerable<object> PauseImpl(List<Lisp.Node> l)
		{
			Paused = true;
			popupText.Text = "PAUSED";
			ShowTestsScene();
			while (Paused)
			{
				yield return 1.0f;
			}
			yield return trueNode;
		}

		/// <summary>
		/// Finds the key by case-insensitive name among Key.Enumerate and sets its simulated state;
		/// an unknown name is logged as a failure and nothing changes.
		/// </summary>
		static void SetupKeyUpDownActions(string keyName, bool press)
		{
			Key? key = null;

			foreach (Key k in Key.Enumerate())
			{
				if (keyName.ToLower() == k.ToString().ToLower())
				{
					key = k;
					break;
				}
			}

			if (!key.HasValue)
			{
				Lisp.Log(string.Format("Wrong key {0}.", keyName), fail: true);
				return;
			}

			Lime.Application.Input.Simulator.SetKeyState(key.Value, press);
		}

		/// <summary>
		/// Waits before pressing and returns its argument list; key_up releases without the wait.
		/// </summary>
		static IEnumerable<object> KeyDownImpl(List<Lisp.Node> l)
		{
			yield return waitBeforeActionTime;
			SetupKeyUpDownActions(l[0].AsSymbol.token, press: true);
			yield return l;
		}

		static IEnumerable<object> KeyUpImpl(List<Lisp.Node> l)
		{
			SetupKeyUpDownActions(l[0].AsSymbol.token, press: false);
			yield return l;
		}

		static IEnumerable<object> SetWaitBeforeActionTimeImpl(List<Lisp.Node> l)
		{
			waitBeforeActionTime = l[0].AsSymbol.ToFloat();
			yield return trueNode;
		}

		static IEnumerable<object> ScreenWidthImpl(List<Lisp.Node> l)
		{
			yield return new Lisp.SymbolNode(The.World.Width.ToString());
		}

		static IEnumerable<object> ScreenHeightImpl(List<Lisp.Node> l)
		{
			yield return new Lisp.SymbolNode(The.World.Height.ToString());
		}

		/// <summary>
		/// Two names drag between widget centres (either missing opens the intrusion dialog), four
		/// numbers between coordinates. Press at F 0, one interpolated point per 16 units of
		/// distance, release after the last. Example: a distance of 170.7 gives (int)170.7 / 16 =
		/// 10 points at F 1..10 with fractions 0, 0.1 .. 0.9, and release at F 11; under 16 units
		/// gives press at 0 and release at 1.
		/// </summary>
		static IEnumerable<object> DragImpl(List<Lisp.Node> l)
		{
			yield return waitBeforeActionTime;

			Vector2? wp0 = null;
			Vector2? wp1 = null;

			if (l.Count == 2)
			{
				string name1 = l[0].AsSymbol.token;
				string name2 = l[1].AsSymbol.token;

				var node1 = FindSingleNodeByText(name1);
				var node2 = FindSingleNodeByText(name2);
				if (node1 == null || node2 == null)
				{
					foreach (object intrusionStep in IntrusionTask(CantFindMsg(name1 + " or " + name2)))
					{
						yield return intrusionStep;
					}
					yield break;
				}

				wp0 = node1.GetGlobalCenterEx();
				wp1 = node2.GetGlobalCenterEx();
			}
			else if (l.Count == 4)
			{
				wp0 = new Vector2(l[0].AsSymbol.ToFloat(), l[1].AsSymbol.ToFloat());
				wp1 = new Vector2(l[2].AsSymbol.ToFloat(), l[3].AsSymbol.ToFloat());
			}
			else
			{
				throw new Lisp.Exception("Wrong number of arguments to `drag`");
			}

			if (!wp0.HasValue || !wp1.HasValue)
			{
				yield break;
			}

			InputRecorder.Actions = new List<InputAction>
			{
				new InputAction {F = 0, Key = (int)Key.Mouse0, P = wp0.Value, Type = InputActionType.Press},
				new InputAction {F = 0, Key = (int)Key.Touch0, P = wp0.Value, Type = InputActionType.Press}
			};

			List<InputAction> step = new List<InputAction>();
			int delta = (int)(wp1.Value - wp0.Value).Length / defaultFrameDeltaTime;
			for (int k = 0; k < delta; k++)
			{
				step.Add(new InputAction { F = k + 1, Type = InputActionType.Unaltered, P = Mathf.Lerp((float)k / delta, wp0.Value, wp1.Value) });
			}

			List<InputAction> releaseActions = new List<InputAction>()
			{
				new InputAction {F = delta + 1, Key = (int)Key.Mouse0, P = wp1.Value, Type = InputActionType.Release},
				new InputAction {F = delta + 1, Key = (int)Key.Touch0, P = wp1.Value, Type = InputActionType.Release}
			};

			InputRecorder.Actions.AddRange(step);
			InputRecorder.Actions.AddRange(releaseActions);
			InputRecorder.Actions = InputRecorder.Actions;

			InputRecorder.Playing = true;
			InputRecorder.OnClick = p =>
			{
				var clkAnim = Node.Load<Frame>("Testing/click");
				clkAnim.Position = p;
				clkAnim.RunAnimation("Start");
				flowScene.AddNode(clkAnim);
			};
			while (InputRecorder.Playing)
			{
				yield return 0f;
			}

			yield return trueNode;
		}

		static IEnumerable<object> GetPlatformImpl(List<Lisp.Node> l)
		{
			yield return new Lisp.SymbolNode(Lime.Application.Platform.ToString());
		}

		/// <summary>
		/// Accepts only Portrait or Landscape (mapped to LandscapeLeft), limits the app's supported
		/// orientations to it, and sets UIDevice's orientation value through key-value coding.
		/// </summary>
		static IEnumerable<object> SetDeviceOrienatationImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("`set_device_orientation` expects 1 argument");
			}

			var name = l.First().AsSymbol.token;
			DeviceOrientation orientation;
			switch (name)
			{
				case "Portrait":
					orientation = DeviceOrientation.Portrait;
					break;
				case "Landscape":
					orientation = DeviceOrientation.LandscapeLeft;
					break;
				default:
					throw new Lisp.Exception("`set_device_orientation` unknown orientation: `{0}`", name);
			}

			Lime.Application.SupportedDeviceOrientations = orientation;

			var uiOrientation = orientation == DeviceOrientation.Portrait ? UIKit.UIDeviceOrientation.Portrait : UIKit.UIDeviceOrientation.LandscapeLeft;
			
			UIKit.UIDevice.CurrentDevice.SetValueForKey(new Foundation.NSNumber((long)uiOrientation), new Foundation.NSString("orientation"));

			yield return trueNode;
		}

		/// <summary>
		/// Returns the node paths of every match from Toolbox.FindEx over The.World.
		/// </summary>
		static IEnumerable<object> FindNodesImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("`find_nodes` expects 1 argument");
			}

			var name = l.First().AsSymbol.token;

			var result = new Lisp.ListNode
			{
				items = Toolbox
					.FindEx(The.World, name)
					.Select(n => new Lisp.SymbolNode(Toolbox.CalcNodePath(n)))
					.Cast<Lisp.Node>()
					.ToList()
			};
			yield return result;
		}

		/// <summary>
		/// Regex-escapes a name so FindSingleNodeByText matches it literally; "a.b" becomes "a\.b".
		/// </summary>
		static IEnumerable<object> EscapeImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("`escape` expects 1 argument");
			}

			var name = l.First().AsSymbol.token;
			yield return new Lisp.SymbolNode(Regex.Escape(name));
		}

		/// <summary>
		/// Throws when the widget is missing or not an Image; otherwise returns its sprite's string
		/// form.
		/// </summary>
		static IEnumerable<object> TextureNameImpl(List<Lisp.Node> l)
		{
			if (l.Count != 1)
			{
				throw new Lisp.Exception("`texture_name` expects 1 argument");
			}

			var name = l[0].AsSymbol.token;
			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				throw new Lisp.Exception($"`texture_name`: widget `{name}` not found");
			}

			if (!(node is Image))
			{
				throw new Lisp.Exception($"`texture_name`: widget `{name}` is not instance of Lime.Image");
			}

			yield return new Lisp.SymbolNode((node as Image).Sprite.ToString());
		}

		static IEnumerable<object> LastCityImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 0);
			var result = new Lisp.SymbolNode(Map.LastCity.ToString());
			yield return result;
		}

		/// <summary>
		/// Parses the argument as a City; returns whether it is an event city and throws on an
		/// unknown name.
		/// </summary>
		static IEnumerable<object> IsEventCityImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			var cityName = l[0].ToString();
			City city;
			if (Toolbox.TryParseEnum(cityName, out city))
			{
				yield return city.IsEventCity() ? trueNode : falseNode;
			}
			else
			{
				throw new Lisp.Exception("Function expects city name as argument instead of " + cityName + " provided");
			}
		}

		/// <summary>
		/// Empty string when no animation is current.
		/// </summary>
		static IEnumerable<object> CurrentAnimationImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			var name = l[0].AsSymbol.token;
			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				throw new Lisp.Exception($"`current_animation`: widget `{name}` not found");
			}

			yield return new Lisp.SymbolNode(node.CurrentAnimation ?? "");
		}

		static IEnumerable<object> IsRunningImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			var name = l[0].AsSymbol.token;
			var node = FindSingleNodeByText(name);
			if (node == null)
			{
				throw new Lisp.Exception($"`is_running`: widget `{name}` not found");
			}

			yield return node.DefaultAnimation.IsRunning ? trueNode : falseNode;
		}

		/// <summary>
		/// Adds delta, which may be negative, to one resource and returns the new total. voucher,
		/// coin, life and green_gem change The.Progress directly; hat, brick and diamond change the
		/// city data resolved here, which must be non-null. Example: (add_resource coin 100) with
		/// 50 gold returns 150.
		/// </summary>
		static IEnumerable<object> AddResourcesImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 2);

			string type = l[0].AsSymbol.token;
			int delta = l[1].AsSymbol.ToInt();
			string cityName = Map.LastCity.ToString();
			if (l.Count > 2)
			{
				cityName = l[2].AsSymbol.token;
			}
			City? city = Map.LastCity;
			foreach (var c in Toolbox.EnumerateAvailableCities())
			{
				if (c.ToString() == cityName)
				{
					city = c;
					break;
				}
			}
			CityData cityData = null;
			if (city != null)
			{
				cityData = The.Progress.GetCityData(city.Value);
			}

			if (type == "voucher")
			{
				The.Progress.Vouchers += delta;
				yield return new Lisp.SymbolNode(The.Progress.Vouchers.ToString());
			}
			else if (type == "coin")
			{
				The.Progress.Gold += delta;
				yield return new Lisp.SymbolNode(The.Progress.Gold.ToString());
			}
			else if (type == "life")
			{
				The.Progress.Lives += delta;
				yield return new Lisp.SymbolNode(The.Progress.Lives.ToString());
			}
			else if (type == "green_gem")
			{
				The.Progress.GemsResources += delta;
				yield return new Lisp.SymbolNode(The.Progress.GemsResources.ToString());
			}
			else if (type == "hat")
			{
				AsserNotNull(cityData, "cityData");
				cityData.ScienceResources += delta;
				yield return new Lisp.SymbolNode(cityData.ScienceResources.ToString());
			}
			else if (type == "brick")
			{
				AsserNotNull(cityData, "cityData");
				cityData.TechResources += delta;
				yield return new Lisp.SymbolNode(cityData.TechResources.ToString());
			}
			else if (type == "diamond")
			{
				AsserNotNull(cityData, "cityData");
				cityData.ArtResources += delta;
				yield return new Lisp.SymbolNode(cityData.ArtResources.ToString());
			}
			else
			{
				throw new Lisp.Exception("unknown resource");
			}
		}

		/// <summary>
		/// Missing arguments keep the current values; (config_speedup 33) sets 33 ms per step and
		/// keeps the iteration count. OnTestStopped restores 16 and 10.
		/// </summary>
		static IEnumerable<object> ConfigSpeedupImpl(List<Lisp.Node> l)
		{
			int frameDelta = FrameDeltaTime;
			int updateCount = UpdateIterationCount;

			if (l.Count > 0)
			{
				frameDelta = l[0].AsSymbol.ToInt();
			}

			if (l.Count > 1)
			{
				updateCount = l[1].AsSymbol.ToInt();
			}

			FrameDeltaTime = frameDelta;
			UpdateIterationCount = updateCount;
			Lisp.Log(string.Format("[ConfigSpeedup]: delta = {0}, updateCount = {1}", FrameDeltaTime, UpdateIterationCount), fail: true);
			yield return trueNode;
		}

		/// <summary>
		/// Twice the offset from global position to global centre; position (100, 50) and centre
		/// (150, 70) give 100 by 40.
		/// </summary>
		static IEnumerable<object> GetNodeSizeImpl(List<Lisp.Node> l)
		{
			var nodeName = l[0].AsSymbol.ToString();
			var node = FindSingleNodeByText(nodeName);
			if (node == null)
			{
				throw new Lisp.Exception("`get_node_size` node {0} not found", nodeName);
			}

			var result = new Lisp.ListNode();
			var size = (node.AsWidget.GlobalCenter - node.AsWidget.GlobalPosition) * 2;
			result.items.Add(new Lisp.SymbolNode(size.X.ToString()));
			result.items.Add(new Lisp.SymbolNode(size.Y.ToString()));

			yield return result;
		}
		/// <summary>
		/// Lists the paths of every node NodesUnderPosition hits at x, y.
		/// </summary>
		static IEnumerable<object> GetNodesUnderPositionImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 2);

			float x = l[0].AsSymbol.ToFloat();
			float y = l[1].AsSymbol.ToFloat();

			var result = new Lisp.ListNode();
			foreach (var node in NodesUnderPosition(The.World, new Vector2(x, y)))
			{
				result.items.Add(new Lisp.SymbolNode(Toolbox.CalcNodePath(node)));
			}

			yield return result;
		}

		#region Map

		/// <summary>
		/// Returns false when nothing is attached to Map.ShowResourcesHintEvent; otherwise fires it
		/// with the parsed resources.
		/// </summary>
		static IEnumerable<object> MapShowResourcesHint(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);

			string param = l[0].AsSymbol.ToString();
			if (Map.ShowResourcesHintEvent != null)
			{
				Map.ShowResourcesHintEvent(Resources.Parse(param), null, false);
				yield return trueNode;
			}
			else
			{
				yield return falseNode;
			}
		}

		/// <summary>
		/// Acts on the first visible Map dialog; false when none is open.
		/// </summary>
		static IEnumerable<object> WinLevelTierImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			string param = l[0].AsSymbol.ToString();
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			if (map != null)
			{
				map.FlowTestingAdjustTierUp(param);
				yield return trueNode;
				yield break;
			}
			yield return falseNode;
		}

		/// <summary>
		/// worldId defaults to 0; -1 when no map is visible.
		/// </summary>
		static IEnumerable<object> GetLastKeyTierLevelIdImpl(List<Lisp.Node> l)
		{
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			int result = -1;
			int worldId = 0;
			if (l.Count > 0)
			{
				worldId = l[0].AsSymbol.ToInt();
			}
			if (map != null)
			{
				result = map.FlowTestingGetLastAvailableLevelWithKeyTier(worldId);
			}
			yield return new Lisp.SymbolNode(result.ToString());
		}

		/// <summary>
		/// The script index is 1-based: 3 asks the map for index 2. -1 when no map is visible.
		/// </summary>
		static IEnumerable<object> GetCollectiblesLeftImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			int param = l[0].AsSymbol.ToInt();
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			int result = -1;
			if (map != null)
			{
				result = map.FlowTestingGetCollectiblesLeft(param - 1);
			}
			yield return new Lisp.SymbolNode(result.ToString());
		}

		/// <summary>
		/// Returns true even when no map was open to zoom.
		/// </summary>
		static IEnumerable<object> SetMapZoomImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			float param = l[0].AsSymbol.ToFloat();
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			if (map != null)
			{
				map.FlowTestingForceSetZoom(param);
			}
			yield return trueNode;
		}

		/// <summary>
		/// -1 when no map is visible.
		/// </summary>
		static IEnumerable<object> GetMapZoomImpl(List<Lisp.Node> l)
		{
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			float result = -1;
			if (map != null)
			{
				result = map.FlowTestingForceGetZoom();
			}
			yield return new Lisp.SymbolNode(result.ToString());
		}

		static IEnumerable<object> FocusOnMapWidgetImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 1);
			string param = l[0].AsSymbol.ToString();
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			bool result = false;
			if (map != null)
			{
				result = map.FlowTestingFocusOn(param);
			}
			yield return result ? trueNode : falseNode;
		}

		#endregion

		#region Social

		/// <summary>
		/// The social functions below only log this warning and return a fixed result after
		/// checking their argument count.
		/// </summary>
		static void WarnTestingSocialFeaturesNotImplemented()
		{
			Debug.Write("[WARNING]: Testing social features does not implemented on this platform");
		}

		static IEnumerable<object> FacebookDialogIsShownImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 0);
			WarnTestingSocialFeaturesNotImplemented();
			yield return falseNode;
		}
		static IEnumerable<object> FacebookDialogClickImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 2);
			int x = l[0].AsSymbol.ToInt();
			int y = l[1].AsSymbol.ToInt();
			WarnTestingSocialFeaturesNotImplemented();
			yield return trueNode;
		}
		static IEnumerable<object> FacebookDialogResizeImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 2);
			int width = l[0].AsSymbol.ToInt();
			int height = l[1].AsSymbol.ToInt();
			WarnTestingSocialFeaturesNotImplemented();
			yield return trueNode;
		}
		static IEnumerable<object> FacebookDialogCloseImpl(List<Lisp.Node> l)
		{
			AssertArgCount(l, 0);
			WarnTestingSocialFeaturesNotImplemented();
			yield return trueNode;
		}

		#endregion

		#region progress and config

		/// <summary>
		/// Sets a public field named by the first argument from the second argument's token,
		/// converting by the field's type code after unwrapping Nullable, so an int? field parses
		/// as int. Bool is true only for the exact token "true". Integers parse as long or ulong
		/// and are narrowed by Convert.ChangeType, which throws on overflow, e.g. 70000 into a
		/// short. Dates use dd.MM.yyyy HH:mm:ss in invariant culture; List&lt;int&gt;,
		/// List&lt;string&gt; and List&lt;bool&gt; take a list argument.
		/// </summary>
		static IEnumerable<object> SetObjectField(object obj, List<Lisp.Node> l)
		{
			var type = obj.GetType();
			var field = l[0].AsSymbol.token;
			// Type.GetField by name finds public fields only, not properties.
			var fieldInfo = type.GetField(field);
			if (fieldInfo == null)
			{
				Fail($"Type {type.Name} does not contains field {field}", abort: true);
			}

			object value = null;
			Type fieldType = fieldInfo.FieldType;
			var underlyingType = Nullable.GetUnderlyingType(fieldType);
			if (underlyingType != null)
				fieldType = underlyingType;

			Action fail = () => Fail($"Failed to parse value of type {fieldInfo.FieldType.Name} for {type.Name}.{field} from {l[1].AsSymbol.token}", abort: false);

			switch (Type.GetTypeCode(fieldType))
			{
				case TypeCode.Boolean:
					value = l[1].AsSymbol.token == "true";
					break;

				case TypeCode.Single:
				case TypeCode.Double:
					double convertedFloat;
					if (!double.TryParse(l[1].AsSymbol.token, out convertedFloat))
					{
						fail();
					}
					value = Convert.ChangeType(convertedFloat, fieldType);
					break;

				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
					long convertedInt;
					if (!long.TryParse(l[1].AsSymbol.token, out convertedInt))
					{
						fail();
					}
					value = Convert.ChangeType(convertedInt, fieldType);
					break;

				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					ulong convertedUInt;
					if (!ulong.TryParse(l[1].AsSymbol.token, out convertedUInt))
					{
						fail();
					}
					value = Convert.ChangeType(convertedUInt, fieldType);
					break;

				case TypeCode.String:
					value = l[1].AsSymbol.token;
					break;
				case TypeCode.DateTime:
					var currentCulture = System.Globalization.CultureInfo.InvariantCulture;
					const System.Globalization.DateTimeStyles currentStyle = System.Globalization.DateTimeStyles.None;
					const string currentFormat = "dd.MM.yyyy HH:mm:ss";
					DateTime dateTime;
					if (!DateTime.TryParseExact(l[1].AsSymbol.token, currentFormat, currentCulture, currentStyle, out dateTime))
					{
						fail();
					}
					value = dateTime;
					break;
				case TypeCode.Object:
					if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						var genericTypes = fieldType.GetGenericArguments();
						if (genericTypes[0] == typeof(int))
						{
							value = (l[1] as Lisp.ListNode).items.Select(i => i.AsSymbol.ToInt()).ToList();
						}
						else if (genericTypes[0] == typeof(string))
						{
							value = (l[1] as Lisp.ListNode).items.Select(i => i.ToString()).ToList();
						}
						else if (genericTypes[0] == typeof(bool))
						{
							value = (l[1] as Lisp.ListNode).items.Select(i => i.ToString() == "true").ToList();
						}
						else
						{
							fail();
						}
					}
					else
					{
						fail();
					}
					break;

				default:
					Fail($"Failed to parse value of type {fieldInfo.FieldType.Name} for {type.Name}.{field} from {l[1].AsSymbol.token}", abort: false);
					break;
			}
			fieldInfo.SetValue(obj, value);
			yield return trueNode;
		}

		static IEnumerable<object> SetProgressFieldImpl(List<Lisp.Node> l)
		{
			return SetObjectField(The.Progress, l);
		}

		/// <summary>
		/// Builds one "name: value" line, so (set_config_field Lives 5) becomes "Lives: 5", and
		/// passes it to the config loader labelled set_config_field.
		/// </summary>
		static IEnumerable<object> SetConfigFieldImpl(List<Lisp.Node> l)
		{
			GameConfig.ConfigLoader.LoadLines(The.Config, new[] { ("set_config_field", new List<string> { $"{l[0].AsSymbol.token}: {l[1].AsSymbol.token}" }) }, string.Empty, The.Progress);
			yield return trueNode;
		}

		static IEnumerable<object> SetAppDataFieldImpl(List<Lisp.Node> l)
		{
			return SetObjectField(The.ApplicationData, l);
		}
		#endregion

		/// <summary>
		/// Dialog names are their root tags with the $Dialog_ prefix removed.
		/// </summary>
		static IEnumerable<object> GetVisibleDialogsImpl(List<Lisp.Node> l)
		{
			var result = new Lisp.ListNode();
			result.items = Dialog.VisibleDialogs.Select(d => d.Root.Tag.Replace("$Dialog_", "")).Select(t => new Lisp.SymbolNode(t)).Cast<Lisp.Node>().ToList();
			yield return result;
		}

		/// <summary>
		/// Empty string when no dialog is open.
		/// </summary>
		static IEnumerable<object> GetTopDialogImpl(List<Lisp.Node> l)
		{
			var dialog = Dialog.GetTopDialog();
			var result = dialog == null ? "" : dialog.Root.Tag.Replace("$Dialog_", "");
			yield return new Lisp.SymbolNode(result);
		}

		/// <summary>
		/// Uses the same dd.MM.yyyy HH:mm:ss format SetObjectField parses, so a value read here can
		/// be written back to a DateTime field.
		/// </summary>
		static IEnumerable<object> GetServerTimeImpl(List<Lisp.Node> l)
		{
			var serverTime = TimeServer.GetTime(false);
			var formattedTime = serverTime.ToString("dd.MM.yyyy HH:mm:ss");
			yield return new Lisp.SymbolNode(formattedTime);
		}

		/// <summary>
		/// Numeric values of every TutorialType, as strings.
		/// </summary>
		static IEnumerable<object> GetTutorialsListImpl(List<Lisp.Node> l)
		{
			var types = Toolbox.GetEnumValues<TutorialType>();
			var result = new Lisp.ListNode();
			result.items = types.Select(t => new Lisp.SymbolNode(((int)t).ToString())).Cast<Lisp.Node>().ToList();
			yield return result;
		}

		/// <summary>
		/// The first argument picks the city and the rest go to SetObjectField on that city's data;
		/// an unknown city fails the test.
		/// </summary>
		static IEnumerable<object> SetCityDataFieldImpl(List<Lisp.Node> l)
		{
			City city;
			if (!Toolbox.TryParseEnum<City>(l[0].AsSymbol.token, out city))
			{
				Fail("Failed to parse city argument", abort: false);
				return null;
			}
			return SetObjectField(The.Progress.GetCityData(city), l.Skip(1).ToList());
		}

		static IEnumerable<object> SetEnvironmentVarImpl(List<Lisp.Node> l)
		{
			var key = l[0].AsSymbol.token;
			environmentVariables[key] = l[1];
			yield return trueNode;
		}

		/// <summary>
		/// A missing key returns false, which looks the same as a stored false.
		/// </summary>
		static IEnumerable<object> GetEnvironmentVarImpl(List<Lisp.Node> l)
		{
			var key = l[0].AsSymbol.token;
			Lisp.Node result;
			if (environmentVariables.TryGetValue(key, out result))
			{
				yield return result;
			}
			else
			{
				yield return falseNode;
			}
		}

		/// <summary>
		/// Replaces the dictionary, dropping every variable at once.
		/// </summary>
		static IEnumerable<object> ClearEnvironmentImpl(List<Lisp.Node> l)
		{
			environmentVariables = new Dictionary<string, Lisp.Node>();
			yield return trueNode;
		}

		/// <summary>
		/// Sets the first SimpleText among the FindEx matches; logs and returns false when there is
		/// none.
		/// </summary>
		static IEnumerable<object> SetSimplText(List<Lisp.Node> l)
		{
			AssertArgCount(l, 2);
			string name = l[0].AsSymbol.ToString();
			string value = l[1].AsSymbol.ToString();

			var simpleTextWidgets = Toolbox.FindEx(The.World, name).Where(n => n is Lime.SimpleText);
			if (simpleTextWidgets.Any())
			{
				(simpleTextWidgets.First() as Lime.SimpleText).Text = value;
				yield return trueNode;
			}
			else
			{
				Lisp.Log($"SimpleText widget: {name} not found", true);
				yield return falseNode;
			}
		}

		/// <summary>
		/// Tee writer: each write goes to the first writer, then the second, and Encoding is the
		/// first's. Overloads not overridden here fall back to the TextWriter base, which routes
		/// them to the overridden members, so they reach both too.
		/// </summary>
		public class DoubleWriter : TextWriter
		{
			private TextWriter one;
			private TextWriter two;

			public DoubleWriter(TextWriter one, TextWriter two)
			{
				this.one = one;
				this.two = two;
			}

			public override Encoding Encoding
			{
				get { return one.Encoding; }
			}

			public override void Flush()
			{
				one.Flush();
				two.Flush();
			}

			public override void Write(char value)
			{
				one.Write(value);
				two.Write(value);
			}

			public override void Write(string value)
			{
				one.Write(value);
				two.Write(value);
			}

			public override void WriteLine(string value)
			{
				one.WriteLine(value);
				two.WriteLine(value);
			}

			public override void WriteLine()
			{
				one.WriteLine();
				two.WriteLine();
			}
		}

		/// <summary>
		/// Buffers characters and calls onWrite once per complete line, line ending included; other
		/// TextWriter overloads reach Write(char) through the base class. Text after the last
		/// newline waits in the buffer.
		/// </summary>
		public class OutputScanner : TextWriter
		{
			private readonly Action<string> onWrite;
			private readonly Encoding encoding;
			private readonly object lockObject = new object();
			private readonly StringBuilder sb = new StringBuilder();

			public OutputScanner(Encoding encoding, Action<string> onWrite)
			{
				this.onWrite = onWrite;
				this.encoding = encoding;
			}

			public override Encoding Encoding
			{
				get { return encoding; }
			}

			public override void Write(char value)
			{
				// The lock keeps characters from different threads out of each other's line;
				// onWrite runs while it is held.
				lock (lockObject)
				{
					sb.Append(value);
					if (value == '\n')
					{
						onWrite(sb.ToString());
						sb.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Binds script names to the implementations in Lisp.globalEnv; assigning by key replaces
		/// any earlier binding of the same name.
		/// </summary>
		static void ExtendLispEnv()
		{
			var SymbolNodes = Lisp.globalEnv;
			SymbolNodes["click"] = new Lisp.LambdaNode(ClickImpl);
			SymbolNodes["click_xy"] = new Lisp.LambdaNode(ClickXYImpl);
			SymbolNodes["wait"] = new Lisp.LambdaNode(WaitImpl);
			SymbolNodes["await"] = new Lisp.LambdaNode(AwaitImpl);
			SymbolNodes["text"] = new Lisp.LambdaNode(TextImpl);
			SymbolNodes["fail"] = new Lisp.LambdaNode(FailImpl);
			SymbolNodes["visible"] = new Lisp.LambdaNode(VisibleImpl);
			SymbolNodes["drag"] = new Lisp.LambdaNode(DragImpl);
			SymbolNodes["pause"] = new Lisp.LambdaNode(PauseImpl);
			SymbolNodes["key_down"] = new Lisp.LambdaNode(KeyDownImpl);
			SymbolNodes["key_up"] = new Lisp.LambdaNode(KeyUpImpl);
			SymbolNodes["set_wait_before_action_time"] = new Lisp.LambdaNode(SetWaitBeforeActionTimeImpl);
			SymbolNodes["is_speedup"] = new Lisp.LambdaNode(IsSpeedupImpl);
			SymbolNodes["set_speedup"] = new Lisp.LambdaNode(SetSpeedUpImpl);
			SymbolNodes["screen_width"] = new Lisp.LambdaNode(ScreenWidthImpl);
			SymbolNodes["screen_height"] = new Lisp.LambdaNode(ScreenHeightImpl);
			SymbolNodes["position"] = new Lisp.LambdaNode(PositionImpl);
			SymbolNodes["start_test"] = new Lisp.LambdaNode(StartTestImpl);
			SymbolNodes["get_platform"] = new Lisp.LambdaNode(GetPlatformImpl);
			SymbolNodes["set_device_orientation"] = new Lisp.LambdaNode(SetDeviceOrienatationImpl);
			SymbolNodes["find_nodes"] = new Lisp.LambdaNode(FindNodesImpl);
			SymbolNodes["escape"] = new Lisp.LambdaNode(EscapeImpl);
			SymbolNodes["add_resource"] = new Lisp.LambdaNode(AddResourcesImpl);
			SymbolNodes["config_speedup"] = new Lisp.LambdaNode(ConfigSpeedupImpl);
			SymbolNodes["get_node_size"] = new Lisp.LambdaNode(GetNodeSizeImpl);
			SymbolNodes["texture_name"] = new Lisp.LambdaNode(TextureNameImpl);
			SymbolNodes["get_nodes_under_position"] = new Lisp.LambdaNode(GetNodesUnderPositionImpl);
			SymbolNodes["call_cheat"] = new Lisp.LambdaNode(CallCheatImpl);
			SymbolNodes["cheat_list"] = new Lisp.LambdaNode(CheatListImpl);
			SymbolNodes["call_click"] = new Lisp.LambdaNode(CallClickImpl);
			SymbolNodes["last_city"] = new Lisp.LambdaNode(LastCityImpl);
			SymbolNodes["is_event_city"] = new Lisp.LambdaNode(IsEventCityImpl);
			SymbolNodes["current_animation"] = new Lisp.LambdaNode(CurrentAnimationImpl);
			SymbolNodes["is_running"] = new Lisp.LambdaNode(IsRunningImpl);
			SymbolNodes["map_show_resources_hint"] = new Lisp.LambdaNode(MapShowResourcesHint);
			SymbolNodes["win_level_tier"] = new Lisp.LambdaNode(WinLevelTierImpl);
			SymbolNodes["get_last_keytier_level_id"] = new Lisp.LambdaNode(GetLastKeyTierLevelIdImpl);
			SymbolNodes["get_collectibles_left"] = new Lisp.LambdaNode(GetCollectiblesLeftImpl);
			SymbolNodes["set_map_zoom"] = new Lisp.LambdaNode(SetMapZoomImpl);
			SymbolNodes["get_map_zoom"] = new Lisp.LambdaNode(GetMapZoomImpl);
			SymbolNodes["focus_on_map_widget"] = new Lisp.LambdaNode(FocusOnMapWidgetImpl);
			SymbolNodes["facebook_dialog_is_shown"] = new Lisp.LambdaNode(FacebookDialogIsShownImpl);
			SymbolNodes["facebook_dialog_click"] = new Lisp.LambdaNode(FacebookDialogClickImpl);
			SymbolNodes["facebook_dialog_resize"] = new Lisp.LambdaNode(FacebookDialogResizeImpl);
			SymbolNodes["facebook_dialog_close"] = new Lisp.LambdaNode(FacebookDialogCloseImpl);
			SymbolNodes["set_progress_field"] = new Lisp.LambdaNode(SetProgressFieldImpl);
			SymbolNodes["set_config_field"] = new Lisp.LambdaNode(SetConfigFieldImpl);
			SymbolNodes["set_app_data_field"] = new Lisp.LambdaNode(SetAppDataFieldImpl);
			SymbolNodes["get_visible_dialogs"] = new Lisp.LambdaNode(GetVisibleDialogsImpl);
			SymbolNodes["get_top_dialog"] = new Lisp.LambdaNode(GetTopDialogImpl);
			SymbolNodes["get_server_time"] = new Lisp.LambdaNode(GetServerTimeImpl);
			SymbolNodes["get_tutorials_list"] = new Lisp.LambdaNode(GetTutorialsListImpl);
			SymbolNodes["set_city_data_field"] = new Lisp.LambdaNode(SetCityDataFieldImpl);
			SymbolNodes["set_environment_var"] = new Lisp.LambdaNode(SetEnvironmentVarImpl);
			SymbolNodes["get_environment_var"] = new Lisp.LambdaNode(GetEnvironmentVarImpl);
			SymbolNodes["clear_envitonment"] = new Lisp.LambdaNode(ClearEnvironmentImpl);
			SymbolNodes["set_simple_text"] = new Lisp.LambdaNode(SetSimplText);
		}
	}
}
