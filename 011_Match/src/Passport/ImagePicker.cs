/*
 * Exposes static PickFromGallery and PickFromCamera calls that forward to one
 * IImagePickerImplementation. The static constructor creates it as an ImagePicker, and it is
 * reached through explicit interface methods. ImagePickerController derives from UIKit's
 * UIImagePickerController.
 */
using System;
using UIKit;
using Lime;

namespace Match.Passport
{
	// for hiding UIKit used in uap/shared code
	class ImagePicker: IImagePickerImplementation
	{
		private static IImagePickerImplementation implementation;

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
		}

		void IImagePickerImplementation.PickFromCamera(Action<Bitmap> pickHandler)
		{
		}
	}

	class ImagePickerController : UIImagePickerController
	{
		public ImagePickerController() : base()
		{
		}
	}
}
