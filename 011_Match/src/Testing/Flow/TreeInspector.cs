/*
 * A draggable debug window for browsing a tree exposed through ITreeInspectorModel. It lists the
 * current model's items, shows details of the selected one, navigates into and up, picks a model
 * through the OnPick coroutine, and searches after a pause in typing. InitialModel is the search
 * root, pickedModel holds pick or search results, and currentModel is what is displayed.
 * RefreshNodeList rebuilds the list from currentModel and is called after each change. Update runs
 * on baseRoot.Updated, and input is restricted to the root while the window is open.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Testing.Flow
{
	public class TreeInspector
	{
		private string lastSearchText;
		private SimpleText textSearch;

		/// <summary>
		/// -1 means no search is pending; a value of 0 or more counts seconds since the text last
		/// changed.
		/// </summary>
		private float searchTextTypeTimer = -1;

		public class ItemData
		{
			public string Text;
			public string MoreText;
		}

		public delegate IEnumerable<object> OnPickDelegate(TaskResult<ITreeInspectorModel> model);

		private Widget root;
		private Widget window;

		//Drag
		private bool dragging;
		private Vector2 dragStartPoint;
		private Vector2 dragOffset;

		private ListView nodeList;
		private Widget nodeListItemTemplate;

		private ITreeInspectorModel currentModel;
		private ITreeInspectorModel pickedModel;
		public ITreeInspectorModel InitialModel;

		private int currentItemIndex;

		Widget btnUp;

		public Frame baseRoot;

		public OnPickDelegate OnPick;

		public TreeInspector(ITreeInspectorModel model)
		{
			baseRoot = Node.Load<Frame>("Testing/tree_inspector");
			InitialModel = model;
			currentModel = InitialModel;

			root = baseRoot.GetRoot().AsWidget;
			root.Layer = 99;
			baseRoot.Id = "SKIP_tree_navigator";

			root["BtnClose"].Clicked = () =>
			{
				baseRoot.Unlink();
				// Releases the input restriction set at the end of the constructor.
				root.Input.DerestrictScope();
			};

			textSearch = root["TextSearch"] as SimpleText;
			lastSearchText = textSearch.Text;
			EditorHelper.Create(textSearch, 100);

			nodeListItemTemplate = root["ListItemTemplate"];
			// The template is detached so only its clones appear in the list.
			nodeListItemTemplate.Unlink();

			Widget btnFold = root["BtnFold"];
			Widget btnUnfold = root["BtnUnfold"];
			btnUp = root["BtnUp"];

			window = root["InspectorWindow"];
			baseRoot.GetRoot().AsWidget["TitleBar"].AsWidget.HitTestTarget = true;

			nodeList = new ListView(root["NodeList"] as Frame, ScrollDirection.Vertical);

			baseRoot.Updated += Update;
			RefreshNodeList();

			root["BtnPick"].Clicked = delegate
			{
				baseRoot.Tasks.Add(PickingTask());
			};

			btnFold.Clicked = delegate
			{
				window.Visible = false;
				btnUnfold.Visible = true;
				// The unfold button is placed where the fold button was, so the window can be
				// restored from the same spot.
				btnUnfold.Position = btnFold.CalcPositionInSpaceOf(btnUnfold.ParentWidget);
			};
			btnUnfold.Clicked = delegate
			{
				window.Visible = true;
				btnUnfold.Visible = false;
			};

			btnUp.Clicked = delegate
			{
				// Moving up resets the selection to the first item.
				currentModel.NavigateUp();
				currentItemIndex = 0;
				RefreshNodeList();
			};
			root.Input.RestrictScope();
		}

		private IEnumerator<object> PickingTask()
		{
			// The window is hidden and input released so the pick can interact with the rest of
			// the scene. OnPick's tasks are yielded through, and resultModel.Value is read only
			// after they finish.
			window.Visible = false;
			root.Input.DerestrictScope();
			var resultModel = new TaskResult<ITreeInspectorModel>();

			foreach (var task in OnPick(resultModel))
			{
				yield return task;
			}
			window.Visible = true;

			root.Input.RestrictScope();
			pickedModel = resultModel.Value;
			currentModel = pickedModel;
			RefreshNodeList();
		}

		private void RefreshNodeList()
		{
			nodeList.Clear();
			(root["TextPath"] as RichText).Text = currentModel.Path;

			for (int i = 0, iC = currentModel.GetItemCount(); i < iC; i++)
			{
				ItemData data;

				Widget item = nodeListItemTemplate.Clone().AsWidget;
				currentModel.Data(i, out data);
				item["Text"].Text = data.Text;

				(item["Text"] as RichText).OverflowMode = TextOverflowMode.Minify;

				if (i == currentItemIndex)
				{
					(root["TextInfo"] as RichText).Text = data.MoreText;
				}

				// A copy of the index is captured so each closure keeps its own row index.
				int iClone = i;
				item.HitTestTarget = true;
				item.Clicked = () =>
				{
					currentModel.OnMakeCurrent(iClone);
					(root["TextInfo"] as RichText).Text = data.MoreText;
					item["CurrentMarkerGroup"].Visible = true;

					currentItemIndex = iClone;
				};

				// Recomputed every frame, so clicking one row also hides the previous row's
				// marker.
				item.Updated += (float dt) =>
				{
					item["CurrentMarkerGroup"].Visible = iClone == currentItemIndex;
				};

				item["BtnEnter"].Clicked = delegate
				{
					var model = currentModel.NavigateInto(iClone);
					if (model != null)
					{
						// The child model inherits the OnCurrent callback. It then replaces
						// InitialModel when browsing the picked model, and replaces pickedModel
						// otherwise.
						model.OnCurrent = currentModel.OnCurrent;
						if (currentModel == pickedModel)
						{
							InitialModel = model;
							currentModel = InitialModel;
						}
						else
						{
							pickedModel = model;
							currentModel = pickedModel;
						}
					}

					currentItemIndex = 0;
					RefreshNodeList();
				};

				nodeList.Add(item);
			}
		}

		public void Update(float dt)
		{
			UpdateDrag(dt);
			UpdateSearchState(dt);
		}

		private void UpdateSearchState(float dt)
		{
			if (searchTextTypeTimer >= 0f)
			{
				searchTextTypeTimer += dt;
			}
			if (textSearch.Text != lastSearchText)
			{
				lastSearchText = textSearch.Text;
				searchTextTypeTimer = 0f;
			}
			// Debounce: a text change resets the timer to 0, and once 0.4 s pass without another
			// change the search runs once against InitialModel and the timer returns to -1.
			if (searchTextTypeTimer > 0.4f)
			{
				searchTextTypeTimer = -1f;
				pickedModel = InitialModel.Search(lastSearchText);
				currentModel = pickedModel;
				RefreshNodeList();
			}
		}

		private void UpdateDrag(float dt)
		{
			Widget titleBar = baseRoot.GetRoot().AsWidget["TitleBar"];

			Vector2 mousePoint = baseRoot.Input.MousePosition;

			if (dragging)
			{
				window.Position = mousePoint + dragOffset;
			}

			// This sets dragging only when the press is on the title bar outside BtnUp.
			if (baseRoot.Input.WasKeyPressed(Key.Touch0) && titleBar.IsMouseOver() && !btnUp.IsMouseOver())
			{
				dragging = true;
			}

			if (baseRoot.Input.WasKeyPressed(Key.Touch0) && titleBar.IsMouseOver() && !btnUp.IsMouseOver())
			{
				dragging = true;

				dragStartPoint = mousePoint;
				// Offset = window position in root space minus the press point. For example, a
				// window at (100,50) pressed at (120,60) gives (-20,-10), which keeps the grab
				// point under the pointer while dragging.
				dragOffset = window.CalcPositionInSpaceOf(root) - dragStartPoint;
			}

			// Releasing the touch ends the drag; the window stays where it was last moved.
			if (baseRoot.Input.WasKeyReleased(Key.Touch0) && dragging)
			{
				dragging = false;
			}
		}
	}
}
