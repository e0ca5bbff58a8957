/*
 * Internal image picking from gallery or camera, each delivering a Bitmap to its handler.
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
