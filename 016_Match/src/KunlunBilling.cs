/*
 * Adapts the Android SDK's Java callback interfaces to C# delegates. Each class extends
 * Java.Lang.Object so it can be handed to Java code, stores the delegates passed to its
 * constructor, and forwards each callback to them. A null delegate turns the callback into a
 * no-op. None of the classes keep other state or require calls in a particular order.
 */
using System;

using Com.Kunlun.Platform.Android;


namespace Match
{
	/// <summary>
	/// Forwards the init result code and payload object unchanged.
	/// </summary>
	public class KunlunInitCallback : Java.Lang.Object, Kunlun.IInitCallback
	{
		private Action<int, Java.Lang.Object> onCompleteCallback;
		
		public KunlunInitCallback(Action<int, Java.Lang.Object> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}
		
		public void OnComplete(int arg0, Java.Lang.Object arg1)
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback(arg0, arg1);
			}
		}
	}
	
	/// <summary>
	/// Holds one delegate per exit outcome; OnComplete and OnNodialog each call only their own
	/// delegate.
	/// </summary>
	public class KunlunExitListener : Java.Lang.Object, Kunlun.IExitCallback
	{
		private Action onCompleteCallback;
		private Action onNodialogCallback;
		
		public KunlunExitListener(Action onCompleteCallback, Action OnNodialogCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
			this.onNodialogCallback = OnNodialogCallback;
		}
		
		public void OnComplete()
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback();
			}
		}

		public void OnNodialog()
		{
			if (onNodialogCallback != null)
			{
				onNodialogCallback();
			}
		}
	}

	public class KunlunPurchaseListener : Java.Lang.Object, Kunlun.IPurchaseListener
	{
		private Action<int, string> onCompleteCallback;
		
		public KunlunPurchaseListener(Action<int, string> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}
		
		public void OnComplete(int arg0, string arg1)
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback(arg0, arg1);
			}
		}
	}
	
	/// <summary>
	/// Implements the same purchase interface as KunlunPurchaseListener, with identical forwarding
	/// of the code and string.
	/// </summary>
	public class KunlunPurchaseSucessListener : Java.Lang.Object , Kunlun.IPurchaseListener
	{
		private Action<int, string> onCompleteCallback;
		
		public KunlunPurchaseSucessListener(Action<int, string> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}
		
		public void OnComplete(int arg0, string arg1)
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback(arg0, arg1);
			}
		}
	}
	
	/// <summary>
	/// Forwards the purchase-dialog result code and string unchanged.
	/// </summary>
	public class KunlunPurchaseDialogListener : Java.Lang.Object , Kunlun.IPurchaseDialogListener
	{
		private Action<int, string> onCompleteCallback;
		
		public KunlunPurchaseDialogListener(Action<int, string> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}
		
		public void OnComplete(int arg0, string arg1)
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback(arg0, arg1);
			}
		}
	}

	/// <summary>
	/// Passes the logout object to the delegate as is.
	/// </summary>
	public class KunlunLogoutListener : Java.Lang.Object , Kunlun.ILogoutListener
	{
		private Action<Java.Lang.Object> onLogoutCallback;
		
		public KunlunLogoutListener(Action<Java.Lang.Object> OnLogout)
		{
			this.onLogoutCallback = OnLogout;
		}
		
		public void OnLogout(Java.Lang.Object objectThing)
		{
			if (onLogoutCallback != null)
			{
				onLogoutCallback(objectThing);
			}
		}
	}

	/// <summary>
	/// Only the code and string reach the delegate; the KunlunEntity argument is dropped.
	/// </summary>
	public class KunlunLoginListener : Java.Lang.Object , Kunlun.ILoginListener
	{
		private Action<int, string> onCompleteCallback;
		
		public KunlunLoginListener(Action<int, string> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}
		
		public void OnComplete(int arg0, string arg1, KunlunEntity entity)
		{
			if (onCompleteCallback != null)
			{
				onCompleteCallback(arg0, arg1);
			}
		}
	}
}
