/*
 * Two inspector models let a tree view browse Lime nodes. NodeTreeModel lists Root's children and
 * moves Root up or down in place, clearing CurrentNode on each move. Its Search returns a
 * WidgetFlatModel of matches found from the whole tree's root, whose NavigateInto hands back a new
 * NodeTreeModel rooted at the chosen match. Selecting an item in either model stores it as
 * CurrentNode and passes it to OnCurrent.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Lime;

namespace Match.Testing.Flow
{
	public class NodeTreeModel : ITreeInspectorModel
	{
		public Node Root { get; set; }
		public Node CurrentNode { get; private set; }
		public Action<Node> OnCurrent { get; set; }
		public string Path { get { return Toolbox.CalcNodePath (Root); } }

		/// <summary>
		/// Falls back to ToString when the child's Id is null or empty; MoreText holds the child's
		/// full path.
		/// </summary>
		public void Data (int index, out TreeInspector.ItemData data)
		{
			data = new TreeInspector.ItemData ();
			data.Text = Root.Nodes [index].Id;
			if (string.IsNullOrEmpty (data.Text)) {
				data.Text = Root.Nodes [index].ToString ();
			}
			data.MoreText = Toolbox.CalcNodePath (Root.Nodes [index]);
		}

		public void OnMakeCurrent (int index)
		{
			CurrentNode = Root.Nodes [index].AsWidget;
			OnCurrent.SafeInvoke (CurrentNode);
		}

		public int GetItemCount ()
		{
			return Root.Nodes.Count;
		}

		public void NavigateUp ()
		{
			// At the top node Parent is null, so nothing changes and CurrentNode keeps its value.
			if (Root.Parent != null) {
				Root = Root.Parent;
				CurrentNode = null;
			}
		}

		/// <summary>
		/// Moves Root in place and returns null, unlike the flat model, which returns a new model.
		/// </summary>
		public ITreeInspectorModel NavigateInto (int index)
		{
			Root = Root.Nodes [index];
			CurrentNode = null;
			return null;
		}

		public ITreeInspectorModel Search (string text)
		{
			return new WidgetFlatModel {
				OnCurrent = Driver.OnModelCurrentItem,
				Nodes = Toolbox.FindEx (Root.GetRoot (), text)
			};
		}
	}

	internal class WidgetFlatModel: ITreeInspectorModel
	{
		public Widget CurrentNode { get; private set; }
		public List<Node> Nodes;
		public Action<Node> OnCurrent{ get; set; }
		public string Path { get { return ""; } }

		public ITreeInspectorModel Search (string text)
		{
			throw new NotImplementedException ();
		}

		public void Data (int index, out TreeInspector.ItemData data)
		{
			data = new TreeInspector.ItemData ();
			data.Text = Nodes [index].Id;
			// Example: Id "Button1" on a Lime.Button becomes "[Lime.Button] Button1"; a
			// whitespace-only Id is neither prefixed nor replaced.
			if (!string.IsNullOrWhiteSpace (data.Text)) {
				data.Text = "["+Nodes [index].GetType ()+"] " + data.Text;
			}
			if (string.IsNullOrEmpty (data.Text)) {
				data.Text = Nodes [index].ToString ();
			}
			data.MoreText = Toolbox.CalcNodePath (Nodes [index]);
		}

		public void OnMakeCurrent (int index)
		{
			CurrentNode = Nodes [index].AsWidget;
			OnCurrent.SafeInvoke (CurrentNode);
		}

		public int GetItemCount ()
		{
			return Nodes.Count;
		}

		public void NavigateUp ()
		{

		}

		public ITreeInspectorModel NavigateInto (int index)
		{
			// The new model is given no OnCurrent callback.
			return new NodeTreeModel { Root = Nodes [index] };
		}
	}

}
