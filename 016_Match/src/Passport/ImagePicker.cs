/*
 * Android image picker that launches either a gallery chooser or a camera app and hands the
 * decoded Bitmap to a callback. Static methods forward to one shared instance, which holds a
 * single pending handler and camera output file, so it serves one pick at a time. Each result
 * handler unsubscribes itself on the first activity result it receives and decodes the image only
 * on Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Lime;
using System;
using System.IO;
using Uri = Android.Net.Uri;
using File = Java.IO.File;

namespace Match.Passport
{
	internal class ImagePicker : IImagePickerImplementation
	{
		private const int REQUEST_CODE_FILE = 1001;

		private static IImagePickerImplementation implementation;
		private Action<Bitmap> pickHandler;
		private File file;

		static ImagePicker()
		{
			implementation = new ImagePicker();
		}

		public static void PickFromGallery(Action<Bitmap> pickHandler)
		{
			implementation.PickFromGallery(pickHandler);
		}

		public static void PickFromCamera(Action<Bitmap> pickHandler)
		{
			implementation.PickFromCamera(pickHandler);
		}

		void IImagePickerImplementation.PickFromGallery(Action<Bitmap> pickHandler)
		{
			this.pickHandler = pickHandler;
			Intent intent = new Intent();
			intent.SetType("image/*");
			intent.SetAction(Intent.ActionGetContent);
			ActivityDelegate.Instance.Activity.StartActivityForResult(Intent.CreateChooser(intent, "[3972]Select photo".Localize()), 0);
			ActivityDelegate.Instance.ActivityResult += OnTakeFromGalleryActivityResult;
		}

		void IImagePickerImplementation.PickFromCamera(Action<Bitmap> pickHandler)
		{
			this.pickHandler = pickHandler;
			Intent intent = new Intent(MediaStore.ActionImageCapture);
			Java.IO.File directory = ActivityDelegate.Instance.Activity.ApplicationContext.GetExternalFilesDir(null);
			// The camera writes its photo to this uniquely named file in the app's external files
			// directory, which the result handler later reads.
			file = new File(directory, string.Format("avatar_{0}.jpg", Guid.NewGuid()));
			intent.PutExtra(MediaStore.ExtraOutput, Uri.FromFile(file));
			// If no camera app resolves, no activity starts and no result handler is subscribed.
			if (intent.ResolveActivity(ActivityDelegate.Instance.Activity.PackageManager) != null) {
				ActivityDelegate.Instance.Activity.StartActivityForResult(intent, REQUEST_CODE_FILE);
				ActivityDelegate.Instance.ActivityResult += OnTakeFromCameraActivityResult;
			}
		}

		void OnTakeFromGalleryActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// The request code is not checked, so whatever activity result arrives next is taken.
			ActivityDelegate.Instance.ActivityResult -= OnTakeFromGalleryActivityResult;
			if (resultCode == Result.Ok) {
				LoadUri(data.Data);
			}
		}

		void OnTakeFromCameraActivityResult(int requestCode, Result resultCode, Intent data)
		{
			ActivityDelegate.Instance.ActivityResult -= OnTakeFromCameraActivityResult;
			if (resultCode == Result.Ok) {
				LoadUri(Uri.FromFile(file));
			}
		}

		private void LoadUri(Uri uri)
		{
			using (Stream stream = ActivityDelegate.Instance.Activity.ContentResolver.OpenInputStream(uri)) {
                Bitmap bitmap = new Bitmap();
                bitmap.LoadFromStream(stream);
				// The handler gets null when decoding left no data.
				pickHandler.SafeInvoke(bitmap.SerializationData == null ? null : bitmap);
			}
		}
	}
}
