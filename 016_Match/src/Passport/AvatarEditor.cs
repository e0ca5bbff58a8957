/*
 * Dialog that lets the user pan and zoom a bitmap behind a fixed crop frame and reports the chosen
 * region in bitmap pixels. Each frame, Update reads mouse, wheel and two-finger touch input. A
 * pinch takes precedence over a drag, and when neither is active the image eases its scale and
 * position back until it fully covers the frame. GetCropRectangle snaps the image into place and
 * converts the frame's corners to pixels, and OK hands that rectangle to the stored custom avatar.
 */
using Lime;
using System;

namespace Match.Passport
{
	class AvatarEditor : Dialog
	{
		/// <summary>
		/// Crop rectangle in bitmap pixel coordinates; null until one is supplied or the user
		/// finishes a drag or pinch.
		/// </summary>
		Rectangle? cropArea;
		DragData dragData;
		Bitmap bitmap;
		Image image;
		Widget cropFrame;
		ZoomData zoomData;
		Action onClose;

		public AvatarEditor(Bitmap bitmap, Rectangle? cropArea = null, Action onClose = null)
		: base("Shell/AvatarEditor", "Show", Layer.Dialog, true, City.Sydney)
		{
			this.cropArea = cropArea;
			this.bitmap = bitmap;
			this.onClose = onClose;
			image = (Image)Root["Image"];
			cropFrame = Root["CropFrame"];
			Root["CancelButton"].Clicked += BackButton_Clicked;
			Root["OkButton"].Clicked += OkButton_Clicked;
			((Frame)Root["ImageContainer"]).ClipChildren = ClipMethod.ScissorTest;

			try {
				AssignTextureToImage(bitmap);
			} catch (Exception e) {
				Logger.Write("EditAvatarScreen.EditAvatarScreen: failed to load bitmap. {0}", e.Message);
			}

			// A saved crop restores the earlier framing; otherwise the whole image is scaled to
			// fit inside its container.
			if (cropArea.HasValue) {
				MoveImageToMatchCropArea(cropArea.Value);
			} else {
				FitToContainer(image);
			}

			Root.Updated += Update;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (cropArea.HasValue) {
				MoveImageToMatchCropArea(cropArea.Value);
			}
        }

        private void MoveImageToMatchCropArea(Rectangle cropArea)
		{
			Rectangle r = GetCropFrameRectangle();
			// Scale maps crop pixels onto frame units: a 200-unit frame over a 400-pixel crop
			// gives 0.5, and a crop left of 100 then puts the image's left edge 50 units left of
			// the frame's.
			image.Scale = r.Size / cropArea.Size;
			float x = r.Left - cropArea.Left * image.Scale.X;
			float y = r.Top - cropArea.Top * image.Scale.Y;
			image.Position = new Vector2(x, y) + image.Pivot * image.Size * image.Scale;
		}

		void AssignTextureToImage(Bitmap bitmap)
		{
			Texture2D texture = new Texture2D();
			texture.LoadImage(bitmap);
			image.Texture = texture;
			image.Size = texture.SurfaceSize;
		}

		void OnMouseDown()
		{
			if (Root["ImageContainer"].IsMouseOver()) {
				dragData = new DragData { 
					SavedMousePosition = Input.MousePosition,
					SavedWidgetPosition = image.Position
				};
			}
		}

		void OnMouseUp()
		{
			dragData = null;
		}

		void Update(float delta)
		{
			if (Input.WasMousePressed()) {
				OnMouseDown();
			}

			if (Input.WasMouseReleased()) {
				OnMouseUp();
			}

			if (Input.WasKeyPressed(Key.MouseWheelUp)) {
				RescaleImage(0.1f, Input.MousePosition);
			}

			if (Input.WasKeyPressed(Key.MouseWheelDown)) {
				RescaleImage(-0.1f, Input.MousePosition);
			}

			// Touch1 is the second finger; its press and release start and end a pinch.
			if (Input.WasKeyPressed(Key.Touch1)) {
				StartZoom();
			}

			if (Input.WasKeyReleased(Key.Touch1)) {
				StopZoom();
			}

			if (zoomData != null) {
				UpdateZoom();
			} else if (dragData != null) {
				image.Position = dragData.SavedWidgetPosition + Input.MousePosition - dragData.SavedMousePosition;
				// GetCropRectangle also snaps the image's scale and position, so the dragged image
				// is pulled back to cover the frame every frame.
				cropArea = GetCropRectangle();
			} else {
				RescaleImageToFrame(delta);
				MoveImageToFrameBorders(delta);
			}
		}

		private void StartZoom()
		{
			dragData = null;
			zoomData = new ZoomData {
				Distance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length
			};
		}

		private void StopZoom()
		{
			zoomData = null;
			cropArea = GetCropRectangle();
		}

		private void UpdateZoom()
		{
			Vector2 rescalePoint = (Input.GetTouchPosition(0) + Input.GetTouchPosition(1)) * 0.5f;
			float distance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
			// Ratio of the current to the previous finger distance, minus 1, is added to the
			// scale: going from 100 to 110 units adds 0.1.
			float scaleMultiplier = distance / zoomData.Distance;
			zoomData.Distance = distance;
			RescaleImage(scaleMultiplier - 1, rescalePoint);
		}

		private void RescaleImage(float deltaScale, Vector2 rescalePoint)
		{
			var prevTransform = image.LocalToWorldTransform;
			prevTransform = prevTransform.CalcInversed();
			// Converts the zoom point into the image's normalized local coordinates, which become
			// the new pivot.
			var pivot = prevTransform.TransformVector(rescalePoint) / image.Size;
			// Shifting the position by the pivot change keeps the image visually in place while
			// the pivot moves.
			image.Position += (pivot - image.Pivot) * image.Size * image.Scale;
			image.Pivot = pivot;

			image.Scale += Vector2.One * deltaScale;
			// The limits allow 0.1 of overshoot past the bounds; RescaleImageToFrame eases the
			// scale back once input stops.
			float borderedMaxScale = GetMaxScale() + 0.1f;
			float borderedMinScale = GetMinScale() - 0.1f;
			if (image.Scale.X > borderedMaxScale) {
				image.Scale = Vector2.One * borderedMaxScale;
			}

			if (image.Scale.X < borderedMinScale) {
				image.Scale = Vector2.One * borderedMinScale;
			}
		}

		private void MoveImageToFrameBorders(float delta)
		{
			var wantedPosition = GetWantedImagePosition();
			Vector2 needMove = wantedPosition - image.Position;
			// Speed grows with distance: 100 units away gives 900 units per second, about 15 per
			// frame at 60 frames per second; within one step the position snaps.
			float animationSpeed = 400 + needMove.Length * 5.0f;
			if (needMove.Length < animationSpeed * delta) {
				image.Position = wantedPosition;

			} else {
				image.Position += needMove.Normalized * animationSpeed * delta;
			}
		}

		private Vector2 GetWantedImagePosition()
		{
			// we try to make sure that cropframe is completely filled by the image.
			Rectangle imageRect = GetImageRectangle();
			Rectangle frameRect = GetCropFrameRectangle();

			Vector2 position = image.Position;
			// On each axis the image moves just enough to close a gap at the frame edge; left and
			// top are checked first.
			if (imageRect.Left > frameRect.Left) {
				position.X -= imageRect.Left - frameRect.Left;
			} else if (imageRect.Right < frameRect.Right) {
				position.X -= imageRect.Right - frameRect.Right;
			}

			if (imageRect.Top > frameRect.Top) {
				position.Y -= imageRect.Top - frameRect.Top;
			} else if (imageRect.Bottom < frameRect.Bottom) {
				position.Y -= imageRect.Bottom - frameRect.Bottom;
			}

			return position;
		}

		private Rectangle GetImageRectangle()
		{
			Vector2 a = image.Position - image.Size * image.Pivot * image.Scale;
			Vector2 b = image.Position + image.Size * (Vector2.One - image.Pivot) * image.Scale;
			return new Rectangle(a, b);
		}

		private Rectangle GetCropFrameRectangle()
		{
			Vector2 center = cropFrame.CalcPositionInSpaceOf(image.ParentWidget);
			Vector2 a = center - cropFrame.Size * cropFrame.Pivot;
			Vector2 b = center + cropFrame.Size * (Vector2.One - cropFrame.Pivot);
			return new Rectangle(a, b);
		}

		private void RescaleImageToFrame(float delta)
		{
			const float rescaleSpeed = 2.5f;
			float wantedScale = GetWantedImageScale();
			float needRescaleBy = wantedScale - image.Scale.X;
			// The scale moves at a fixed 2.5 units per second toward the clamped target and snaps
			// once within one step.
			if (Mathf.Abs(needRescaleBy) < rescaleSpeed * delta) {
				image.Scale = Vector2.One * wantedScale;
			} else {
				image.Scale += Vector2.One * rescaleSpeed * delta * Mathf.Sign(needRescaleBy);
			}
		}

		private float GetMinScale()
		{
			Vector2 ratio = cropFrame.Size / image.Size;
			// Smallest uniform scale that still covers the frame: a 300 by 300 frame over a 600 by
			// 400 image gives max(0.5, 0.75) = 0.75.
			return Mathf.Max(ratio.X, ratio.Y);
		}

		private float GetMaxScale()
		{
			Rectangle r = GetCropFrameRectangle();
			return Mathf.Max(GetMinScale(), r.Width);
		}

		private float GetWantedImageScale()
		{
			float minScale = GetMinScale();
			float maxScale = GetMaxScale();
			float currentScale = image.Scale.X;
			return Mathf.Clamp(currentScale, minScale, maxScale);
		}

		Rectangle GetCropRectangle()
		{
			var wantedPosition = GetWantedImagePosition();
			float wantedScale = GetWantedImageScale();
			// Applies the snapped scale and position before measuring, so calling this moves the
			// image.
			image.Scale = Vector2.One * wantedScale;
			image.Position = wantedPosition;

			Rectangle imageRectangle = GetImageRectangle();
			Rectangle frameRectangle = GetCropFrameRectangle();
			// Frame corners become fractions of the displayed image, then pixels: an edge a
			// quarter across a 1200-pixel-wide bitmap maps to 300.
			Vector2 frameA = (frameRectangle.A - imageRectangle.A) / imageRectangle.Size;
			Vector2 frameB = (frameRectangle.B - imageRectangle.A) / imageRectangle.Size;
			Rectangle r = new Rectangle(frameA * bitmap.Size, frameB * bitmap.Size);

			if (r.Left < 0) { 
				r.Left = 0; 
			}

			if (r.Top < 0) {
				r.Top = 0;
			}

			if (r.Right > bitmap.Width - 1) {
				r.Right = bitmap.Width - 1;
			}

			if (r.Bottom > bitmap.Height - 1) {
				r.Bottom = bitmap.Height - 1;
			}

			return r;
		}

		void BackButton_Clicked()
		{
			Close();
		}

		void OkButton_Clicked()
		{
			// A clone is passed because Set disposes the bitmap it receives, while this editor
			// keeps its own.
			The.ApplicationData.CustomAvatar.Set(bitmap.Clone(), GetCropRectangle());
			The.ApplicationData.UseCustomAvatar = true;
			The.ApplicationData.Save();
			Close();
		}

		public override void Close()
		{
			base.Close();
			onClose.SafeInvoke();
		}

		void CancelButton_Clicked()
		{
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			CancelButton_Clicked();
			return true;
		}

		class DragData
		{
			public Vector2 SavedMousePosition;
			public Vector2 SavedWidgetPosition;
		}

		class ZoomData
		{
			public float Distance;
		}

		static void FitToContainer(Widget widget)
		{
			Widget container = widget.Parent.AsWidget;
			float scaleX = container.Width / widget.Width;
			float scaleY = container.Height / widget.Height;
			// Min fits the whole image inside the container: 400 by 300 over 800 by 400 gives 0.5.
			// The pivot is then placed at the matching point of the container.
			float scale = Mathf.Min(scaleX, scaleY);
			widget.Scale = Vector2.One * scale;
			widget.Position = widget.Pivot * container.Size;
		}
	}
}
