/*
 * Shows a draggable, foldable overlay that lists the items of the current ITreeInspectorModel and
 * lets the user select, enter, go up, pick or search. The constructor wires the scene's buttons,
 * captures input and fills the list. RefreshNodeList rebuilds every row from currentModel after
 * each navigation. Picking hides the window, releases input and runs the externally set OnPick
 * coroutine, then shows the model it returns. Each frame, Update moves the window while the title
 * bar is dragged, and runs a search on InitialModel once typing pauses.
 */
using System.Collections.Generic;
using Lime;
using Tangerine.UI;
using Match.Core.UI.Toolbox;

namespace Match.Testing.Flow
{
	public class TreeInspector : Frame
	{
		string lastSearchText;
		SimpleText textSearch;
		bool folded = false;
		Widget root;
		Widget window;
		bool dragging;
		Vector2 dragStartPoint;
		Vector2 dragOffset;
		ListView nodeList;
		Widget nodeListItemTemplate;
		ITreeInspectorModel currentModel;
		ITreeInspectorModel pickedModel;
		public ITreeInspectorModel InitialModel;
		int currentItemIndex = 0;
		Widget btnUp;
		float searchTextTypeTimer = -1;

		public TreeInspector(ITreeInspectorModel model) : base("Testing/tree_inspector.scene")
		{

			InitialModel = model;
			currentModel = InitialModel;
			root = GetRoot().AsWidget;
			Layer = 99;
			Id = "SKIP_tree_navigator";
			root["BtnClose"].DraggableClicked(() =>
			{
				this.Unlink();
				root.Input.ReleaseAll();
			});
			this.textSearch = root["TextSearch"] as SimpleText;
			lastSearchText = textSearch.Text;
			textSearch.MakeEditor();

			nodeListItemTemplate = root["ListItemTemplate"];
			// The template is detached so that only its clones appear in the list.
			nodeListItemTemplate.Unlink();
			var btnFold = root["BtnFold"];
			var btnUnfold = root["BtnUnfold"];
			this.btnUp = root["BtnUp"];

			window = root["InspectorWindow"];

			nodeList = new ListView(root["NodeList"] as Frame, Lime.ScrollDirection.Vertical, false);
			RefreshNodeList();

			root["BtnPick"].DraggableClicked(() => Tasks.Add(PickingTask()));
			btnFold.DraggableClicked(() =>
			{
				folded = true;
				window.Visible = false;
				btnUnfold.Visible = true;
				// Converts the fold button's position into the unfold button's parent space, so
				// the unfold button appears where the fold button was.
				btnUnfold.Position = btnFold.CalcPositionInSpaceOf(btnUnfold.ParentWidget);
			});
			btnUnfold.DraggableClicked(() =>
			{
				folded = false;
				window.Visible = true;
				btnUnfold.Visible = false;
			});
			this.btnUp.DraggableClicked(() =>
			{
				currentModel.NavigateUp();
				// The old index refers to the previous list, so selection restarts at the first
				// row.
				currentItemIndex = 0;
				RefreshNodeList();
			});

			// Input stays captured while the panel is open; it is released on close and for the
			// duration of picking.
			root.Input.CaptureAll();
		}

		/// <summary>
		/// OnPick must be assigned before BtnPick is clicked; invoking a null delegate throws.
		/// </summary>
		IEnumerator<object> PickingTask()
		{
			this.window.Visible = false;
			this.root.Input.ReleaseAll();
			var resultModel = new TaskResult<ITreeInspectorModel>();
			foreach (var step in OnPick(resultModel))
			{
				yield return step;
			}
			this.window.Visible = true;
			this.root.Input.CaptureAll();
			this.pickedModel = resultModel.Value;
			this.currentModel = this.pickedModel;
			RefreshNodeList();
		}

		void RefreshNodeList()
		{
			nodeList.Clear();
			var textPath = root["TextPath"] as RichText;
			textPath.Text = currentModel.Path;

			var itemCount = currentModel.GetItemCount();
			for (var i = 0; i < itemCount; i++)
			{
				ItemData data;
				var item = nodeListItemTemplate.DeepCloneSafe().AsWidget;
				currentModel.Data(i, out data);
				item["Text"].Text = data.Text;
				(item["Text"] as RichText).OverflowMode = TextOverflowMode.Minify;

				// The info text shows the selected row's MoreText. If currentItemIndex is out of
				// range, the text keeps its previous value.
				if (i == currentItemIndex)
				{
					var textInfo = root["TextInfo"] as RichText;
					textInfo.Text = data.MoreText;
				}

				// Copies the loop variable so that each handler keeps its own row index.
				int iClone = i;
				item.Clicked = () =>
				{
					currentModel.OnMakeCurrent(iClone);

					var textInfo = root["TextInfo"] as RichText;
					textInfo.Text = data.MoreText;
					item["CurrentMarkerGroup"].Visible = true;

					currentItemIndex = iClone;
				};
				// Recomputing visibility every frame leaves the marker only on the selected row
				// after the selection moves.
				item.Updated += dt =>
				{
					item["CurrentMarkerGroup"].Visible = iClone == currentItemIndex;
				};
				item["BtnEnter"].DraggableClicked(() =>
				{
					var newModel = currentModel.NavigateInto(iClone);
					// A NodeTreeModel moves its own Root and returns null, so the current model is
					// kept; a WidgetFlatModel returns a new tree model.
					if (newModel != null)
					{
						// Entering from the picked model turns the result into InitialModel, so
						// later searches start from it.
						if (currentModel == pickedModel)
						{
							this.InitialModel = newModel;
							this.currentModel = this.InitialModel;
						}
						else
						{
							this.pickedModel = newModel;
							this.currentModel = this.pickedModel;
						}
					}
					currentItemIndex = 0;
					RefreshNodeList();
				});
				nodeList.Add(item);
			}
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			UpdateDrag(dt);
			UpdateSearchState(dt);
		}

		/// <summary>
		/// Debounces typing. A value of -1 means idle; a text change resets the timer to 0, and the
		/// search runs once more than 0.4 s has passed without changes. For example, with 0.1 s
		/// frames the search runs on the fifth frame after the last keystroke (0.5 &gt; 0.4).
		/// </summary>
		void UpdateSearchState(float dt)
		{
			if (searchTextTypeTimer >= 0)
			{
				searchTextTypeTimer += dt;
			}

			if (textSearch.Text != lastSearchText)
			{
				lastSearchText = textSearch.Text;
				searchTextTypeTimer = 0;
			}

			if (searchTextTypeTimer > 0.4f)
			{
				searchTextTypeTimer = -1;
				this.pickedModel = InitialModel.Search(lastSearchText);
				this.currentModel = this.pickedModel;
				RefreshNodeList();
			}
		}

		void UpdateDrag(float dt)
		{
			// The title bar is looked up by name on every frame.
			var titleBar = this.GetRoot().AsWidget["TitleBar"].AsWidget;
			Vector2 mousePos = Input.MousePosition;

			if (dragging)
			{
				window.Position = mousePos + dragOffset;
			}

			if (Input.WasKeyPressed(Key.Mouse0))
			{
				// Clicks on the up button, which lies inside the title bar, must not start a drag.
				if (titleBar.HitTest(mousePos) && !btnUp.HitTest(mousePos))
				{
					this.dragging = true;
					this.dragStartPoint = mousePos;
					// The offset keeps the grab point fixed. With the window at (100,50) and the
					// mouse at (120,60), the offset is (-20,-10); moving the mouse to (200,100)
					// puts the window at (180,90).
					this.dragOffset = window.CalcPositionInSpaceOf(root) - this.dragStartPoint;
				}
			}

			if (Input.WasKeyReleased(Key.Mouse0))
			{
				if (this.dragging)
				{
					this.dragging = false;
				}
			}
		}

		public class ItemData
		{
			public string Text;
			public string MoreText;
		}

		/// <summary>
		/// The handler yields task steps and stores the chosen model in the TaskResult.
		/// </summary>
		public delegate IEnumerable<object> OnPickDelegate(TaskResult<ITreeInspectorModel> model);
		public OnPickDelegate OnPick;
	}
}
