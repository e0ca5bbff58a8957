/*
 * Supplies the two models that feed TreeInspector. NodeTreeModel browses a node hierarchy one
 * level at a time by moving its Root, while WidgetFlatModel lists search hits. Searching a tree
 * model builds a flat model from FindEx over the whole tree, and entering a flat item creates a
 * tree model rooted at that node, so the two alternate.
 */
using System;
using System.Collections.Generic;
using Lime;
using Tangerine.UI;

namespace Match.Testing.Flow
{
	public interface ITreeInspectorModel
	{
		string Path { get; }
		void Data(int index, out TreeInspector.ItemData data);
		void OnMakeCurrent(int index);
		int GetItemCount();
		void NavigateUp();
		ITreeInspectorModel NavigateInto(int index);
		ITreeInspectorModel Search(string text);
	}

	public class NodeTreeModel : ITreeInspectorModel
	{
		public Node Root { get; set; }
		public Node CurrentNode { get; private set; }
		public Action<Node> OnCurrent { get; set; }
		public string Path => Root.CalcNodePath(true, true);

		public void Data(int index, out TreeInspector.ItemData data)
		{
			data = new TreeInspector.ItemData();
			// The label is the Id, falling back to ToString when the Id is null or empty.
			data.Text = Root.Nodes[index].Id;
			if (string.IsNullOrEmpty(data.Text))
			{
				data.Text = Root.Nodes[index].ToString();
			}
			data.MoreText = Root.Nodes[index].CalcNodePath(true, true);
		}

		public void OnMakeCurrent(int index)
		{
			CurrentNode = Root.Nodes[index].AsWidget;
			OnCurrent.SafeInvoke(CurrentNode);
		}

		public int GetItemCount()
		{
			return Root.Nodes.Count;
		}

		public void NavigateUp()
		{
			// At the topmost node, nothing changes.
			if (Root.Parent != null)
			{
				Root = Root.Parent;
				CurrentNode = null;
			}
		}

		/// <summary>
		/// Mutates this model in place and returns null, which tells the inspector to keep it.
		/// </summary>
		public ITreeInspectorModel NavigateInto(int index)
		{
			Root = Root.Nodes[index];
			CurrentNode = null;
			return null;
		}

		public ITreeInspectorModel Search(string text)
		{
			// Searches from the topmost ancestor rather than from Root, so hits can come from
			// anywhere in the tree.
			return new WidgetFlatModel { OnCurrent = Driver.OnModelCurrentItem, Nodes = Root.GetRoot().FindEx(text) };
		}
	}

	class WidgetFlatModel : ITreeInspectorModel
	{
		public List<Node> Nodes;
		public Widget CurrentNode { get; private set; }
		public Action<Widget> OnCurrent { get; set; }
		public string Path => "";

		public ITreeInspectorModel Search(string text)
		{
			return this;
		}

		public void Data(int index, out TreeInspector.ItemData data)
		{
			data = new TreeInspector.ItemData();
			data.Text = Nodes[index].Id;
			// A non-blank Id gets its full type name as a prefix, for example "[Lime.Frame] Play".
			// A whitespace-only Id is kept as it is and does not fall back to ToString.
			if (!string.IsNullOrWhiteSpace(data.Text))
			{
				data.Text = "[" + Nodes[index].GetType() + "] " + data.Text;
			}

			if (string.IsNullOrEmpty(data.Text))
			{
				data.Text = Nodes[index].ToString();
			}
			data.MoreText = Nodes[index].CalcNodePath(true, true);
		}

		public void OnMakeCurrent(int index)
		{
			CurrentNode = Nodes[index].AsWidget;
			OnCurrent.SafeInvoke(CurrentNode);
		}

		public int GetItemCount()
		{
			return Nodes.Count;
		}

		public void NavigateUp()
		{
		}

		public ITreeInspectorModel NavigateInto(int index)
		{
			// The new tree model is rooted at the chosen node.
			return new NodeTreeModel { Root = Nodes[index] };
		}
	}
}
