/*
 * A modal testing dialog with a description and Yes/No buttons. Each button runs its callback,
 * records Result, hides the dialog and raises the closed notification, so closed handlers see the
 * final Result.
 */
using Lime;
using System;


namespace Match.Source.TestingUI
{
	internal class YesNoDialog : Dialog
	{
	    public bool Result = false;
		
		public YesNoDialog(Action onAgree, Action onDisagree, string description) : 
			base("Testing/match3_test_yes_no_dialog", "Show", Layer.Alert, false, DataTracking.PurchaseLocation.None)
		{
			Root.Layer = 99;
			Root["Label"].Text = description;
		    Root.Input.RestrictScope();
			Root["YesButton"].Clicked = () =>
			{
				onAgree.SafeInvoke();
			    Result = true;
				Hide();
				InvokeClosed();
			};
			Root["NoButton"].Clicked = () =>
			{
				onDisagree.SafeInvoke();
			    Result = false;
				Hide();
				InvokeClosed();
			};
		}
	}
}
