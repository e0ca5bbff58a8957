/*
 * Gallery and camera picks each hand a Bitmap to a callback.
 */
using System;
using Lime;

namespace Match.Passport
{
	internal interface IImagePickerImplementation
	{
		void PickFromGallery(Action<Bitmap> pickHandler);

		void PickFromCamera(Action<Bitmap> pickHandler);
	}
}
