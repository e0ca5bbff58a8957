/*
 * Indexed tree model: Data fills ItemData for each index, NavigateInto and Search yield models,
 * and OnCurrent holds a Node callback.
 */
using System;
using Lime;

namespace Match.Testing.Flow
{
	public interface ITreeInspectorModel
	{
		void Data(int index, out TreeInspector.ItemData data);

		void OnMakeCurrent(int index);

		int GetItemCount();

		void NavigateUp();

		ITreeInspectorModel NavigateInto(int index);

		ITreeInspectorModel Search(string text);

		string Path { get; }

		Action<Node> OnCurrent { get; set; }
	}
}
