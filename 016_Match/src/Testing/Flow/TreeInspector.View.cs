/*
 * Declares the contract a tree inspector view uses to read, select, navigate and search items by
 * index.
 */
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
	}
}
