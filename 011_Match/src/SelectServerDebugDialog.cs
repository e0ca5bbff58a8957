/*
 * Debug dialog with three colored buttons, one per server, each of which closes the dialog and
 * hands that server's address to the caller.
 */
using System;
using Lime;

namespace Match
{
	class SelectServerDebugDialog: Dialog
	{
		string QAServer = "http://qa.game-server.example/WorldSaga1";
		string STServer = "http://stage.game-server.example/WorldSaga";
		string ProdServer = "http://prod.game-server.example/WorldSaga";
		
		public SelectServerDebugDialog(Action<string> onSelect)
			: base("Shell/SelectServerDebugDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			SetupButton(Root["BtnProd"], "Prod", ProdServer, Color4.Red, onSelect);
			SetupButton(Root["BtnStage"], "Stage", STServer, Color4.Yellow, onSelect);
			SetupButton(Root["BtnQA"], "QA", QAServer, Color4.Green, onSelect);
		}

		void SetupButton(Widget button, string caption, string server, Color4 color, Action<string> onSelect)
		{
			button["Text"].Text = caption;
			button["Btn"].Color = color;
			button.Clicked += () => 
			{
				// The dialog closes first; then onSelect receives the address bound to this
				// button.
				Close();
				onSelect(server);
			};
		}
	}
}
