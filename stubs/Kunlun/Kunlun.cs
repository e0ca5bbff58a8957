// Stand-in for the Kunlun platform's Android billing and sign-in SDK (Com.Kunlun.Platform.Android): the callback
// interfaces that the game's listeners implement. Nothing here calls them: no purchase is made (unpaid), nobody
// signs in.
namespace Com.Kunlun.Platform.Android
{
	public class Kunlun
	{
		public interface IInitCallback
		{
			void OnComplete(int arg0, Java.Lang.Object arg1);
		}

		public interface IExitCallback
		{
			void OnComplete();
			void OnNodialog();
		}

		public interface IPurchaseListener
		{
			void OnComplete(int arg0, string arg1);
		}

		public interface IPurchaseDialogListener
		{
			void OnComplete(int arg0, string arg1);
		}

		public interface ILogoutListener
		{
			void OnLogout(Java.Lang.Object arg0);
		}

		public interface ILoginListener
		{
			void OnComplete(int arg0, string arg1, KunlunEntity entity);
		}
	}

	public class KunlunEntity : Java.Lang.Object { }
}
