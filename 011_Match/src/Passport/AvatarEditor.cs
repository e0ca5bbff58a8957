/*
 * Lets the player pan and zoom a bitmap under a fixed crop frame and saves the chosen region as
 * the custom avatar. Each frame, Update reads mouse, wheel and two-finger touch input. A pinch
 * fills zoomData and a press inside the container fills dragData. When neither is active, the
 * image eases back to a permitted scale and a position that covers the crop frame. The cropArea
 * field holds the selection in bitmap pixels; it is refreshed on each drag step and when a pinch
 * ends, and re-applied on orientation change. OK stores a bitmap clone with the computed rectangle
 * and saves application data, and every close path runs onClose.
 */
using System;
using Lime;

namespace Match.Passport
{
	internal class AvatarEditor : Dialog
	{
		/// <summary>
		/// Selected region in bitmap pixel coordinates; null until the caller passes one or the
		/// user drags or pinches.
		/// </summary>
		private Rectangle? cropArea;
		private DragData dragData;
		private Bitmap bitmap;
		private Image image;
		private Widget cropFrame;
		private ZoomData zoomData;
		private Action onClose;

		/// <summary>
		/// Update is subscribed only after the initial placement, so the first frame already sees
		/// either the restored crop or the fitted image.
		/// </summary>
		public AvatarEditor(Bitmap bitmap, Rectangle? cropArea = null, Action onClose = null)
			: base("Shell/AvatarEditor", "Show", Layer.Dialog, false)
		{
			this.cropArea = cropArea;
			this.bitmap = bitmap;
			this.onClose = onClose;
			image = Root["Image"] as Image;
			cropFrame = Root["CropFrame"];
			Root["CancelButton"].Clicked += BackButton_Clicked;
			Root["OkButton"].Clicked += OkButton_Clicked;
			(Root["ImageContainer"] as Frame).ClipChildren = ClipMethod.StencilTest;
			// A failed texture load is only logged, and construction goes on with whatever sprite
			// the Image widget already has.
			try
			{
				AssignSpriteToImage(bitmap);
			}
			catch (Exception ex)
			{
                Logger.Write("EditAvatarScreen.EditAvatarScreen: failed to load bitmap. {0}", ex.Message);
			}
			if (cropArea.HasValue)
			{
				MoveImageToMatchCropArea(cropArea.Value);
			}
			else
			{
				FitToContainer(image);
			}
			Root.Updated += Update;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (cropArea.HasValue)
			{
				MoveImageToMatchCropArea(cropArea.Value);
			}
		}

		/// <summary>
		/// Chooses scale and position so the given pixel region fills the crop frame, the reverse
		/// of GetCropRectangle. Example: a 200-wide frame and a 100-wide region give scale 2. With
		/// frame left 50 and region left 30, the image's left edge goes to 50 - 30*2 = -10. Adding
		/// Pivot*Size*Scale then turns that edge into the pivot position the widget uses.
		/// </summary>
		private void MoveImageToMatchCropArea(Rectangle cropArea)
		{
			var frame = GetCropFrameRectangle();
			image.Scale = frame.Size / cropArea.Size;
			float x = frame.Left - cropArea.Left * image.Scale.X;
			float y = frame.Top - cropArea.Top * image.Scale.Y;
			image.Position = new Vector2(x, y) + image.Pivot * image.Size * image.Scale;
		}

		/// <summary>
		/// Image size is set to the sprite's size, so image units match texture pixels before Scale
		/// is applied.
		/// </summary>
		private void AssignSpriteToImage(Bitmap bitmap)
		{
			var texture = new Texture2D();
			texture.LoadImage(bitmap);
			image.Sprite = new Sprite(SpriteData.CreateRectangularFromTexture(texture));
			image.Size = image.Sprite.Size;
		}

		/// <summary>
		/// Stores the starting mouse and image positions; Update offsets the image by the total
		/// mouse movement since this point, not by per-frame deltas.
		/// </summary>
		private void OnMouseDown()
		{
			if (Root["ImageContainer"].IsMouseOver())
			{
				dragData = new DragData
				{
					SavedMousePosition = Input.MousePosition,
					SavedWidgetPosition = image.Position,
				};
			}
		}

		private void OnMouseUp()
		{
			dragData = null;
		}

		/// <summary>
		/// Press and release are handled before a mode is chosen, and a pinch overrides dragging.
		/// Only while neither is active does the image ease toward a valid scale and then toward
		/// covering the frame.
		/// </summary>
		private void Update(float delta)
		{
			if (Input.WasMousePressed())
			{
				OnMouseDown();
			}
			if (Input.WasMouseReleased())
			{
				OnMouseUp();
			}
			if (Input.WasKeyPressed(Key.MouseWheelUp))
			{
				RescaleImage(0.1f, Input.MousePosition);
			}
			if (Input.WasKeyPressed(Key.MouseWheelDown))
			{
				RescaleImage(-0.1f, Input.MousePosition);
			}
			if (Input.WasKeyPressed(Key.Touch1))
			{
				StartZoom();
			}
			if (Input.WasKeyReleased(Key.Touch1))
			{
				StopZoom();
			}

			if (this.zoomData != null)
			{
				UpdateZoom();
			}
			else if (dragData != null)
			{
				image.Position = dragData.SavedWidgetPosition + Input.MousePosition - dragData.SavedMousePosition;
				// GetCropRectangle also writes the clamped scale and covering position back to the
				// image, so each drag step ends with no gap inside the frame.
				cropArea = GetCropRectangle();
			}
			else
			{
				RescaleImageToFrame(delta);
				MoveImageToFrameBorders(delta);
			}
		}

		/// <summary>
		/// Cancels any drag and stores the starting distance between touch positions 0 and 1.
		/// </summary>
		private void StartZoom()
		{
			dragData = null;
			zoomData = new ZoomData
			{
				Distance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length,
			};
		}

		private void StopZoom()
		{
			zoomData = null;
			cropArea = GetCropRectangle();
		}

		/// <summary>
		/// Scales around the midpoint of the two touches. The distance ratio is applied additively:
		/// fingers moving from 100 to 110 apart give a ratio of 1.1, so Scale grows by 0.1. The
		/// stored distance is then updated, so each frame compares with the previous one.
		/// </summary>
		private void UpdateZoom()
		{
			var scalePivot = (Input.GetTouchPosition(0) + Input.GetTouchPosition(1)) * 0.5f;
			var distance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
			var scale = distance / zoomData.Distance;
			zoomData.Distance = distance;
			RescaleImage(scale - 1, scalePivot);
		}

		/// <summary>
		/// Moves the pivot to the point under the cursor and shifts Position by the matching offset
		/// so the image does not jump, then changes Scale around that point. The limits allow 0.1
		/// past the minimum and maximum, and the easing in Update pulls the scale back once input
		/// stops. Only the X component is checked, and both axes are set.
		/// </summary>
		private void RescaleImage(float deltaScale, Vector2 rescalePoint)
		{
			var localRescalePoint = image.LocalToWorldTransform.CalcInversed().TransformVector(rescalePoint);
			var newPivot = localRescalePoint / image.Size;

			image.Position += (newPivot - image.Pivot) * image.Size * image.Scale;
			image.Pivot = newPivot;
			image.Scale += Vector2.One * deltaScale;

			float maxScale = GetMaxScale() + 0.1f;
			float minScale = GetMinScale() - 0.1f;
			if (image.Scale.X > maxScale)
			{
				image.Scale = Vector2.One * maxScale;
			}
			if (image.Scale.X < minScale)
			{
				image.Scale = Vector2.One * minScale;
			}
		}

		private void MoveImageToFrameBorders(float delta)
		{
			var positionWanted = GetWantedImagePosition();
			var direction = positionWanted - image.Position;
			// Speed grows with distance so large gaps close quickly. At 100 units away the speed
			// is 400 + 5*100 = 900 per second, about 14.4 units in a 0.016 s frame. Once the
			// remaining gap is below one frame's step, the image snaps into place.
			float moveSpeed = MoveImageToFrameBordersMinSpeed + direction.Length * MoveImageToFrameBordersSpeedCoef;
			if (direction.Length < moveSpeed * delta)
			{
				image.Position = positionWanted;
			}
			else
			{
				image.Position += direction.Normalized * moveSpeed * delta;
			}
		}

		/// <summary>
		/// Returns the position that removes any gap between the image and the crop frame on each
		/// axis. When the image is smaller than the frame, the left and top edges take priority
		/// over the right and bottom.
		/// </summary>
		private Vector2 GetWantedImagePosition()
		{
			var imageRect = GetImageRectangle();
			var frame = GetCropFrameRectangle();
			Vector2 positionWanted = image.Position;
			if (imageRect.Left > frame.Left)
			{
				positionWanted.X -= imageRect.Left - frame.Left;
			}
			else
			{
				if (imageRect.Right < frame.Right)
				{
					positionWanted.X -= imageRect.Right - frame.Right;
				}
			}
			if (imageRect.Top > frame.Top)
			{
				positionWanted.Y -= imageRect.Top - frame.Top;
			}
			else
			{
				if (imageRect.Bottom < frame.Bottom)
				{
					positionWanted.Y -= imageRect.Bottom - frame.Bottom;
				}
			}
			return positionWanted;
		}

		/// <summary>
		/// Scaled image bounds in the parent's space, derived from the pivot: with pivot 0.5, size
		/// 400 and scale 2, the edges lie 400 units on either side of Position.
		/// </summary>
		private Rectangle GetImageRectangle()
		{
			Vector2 topLeft = image.Position - image.Size * image.Pivot * image.Scale;
			Vector2 bottomRight = image.Position + image.Size * (Vector2.One - image.Pivot) * image.Scale;
			return new Rectangle(topLeft, bottomRight);
		}

		/// <summary>
		/// Crop frame bounds are taken in the image's parent space, so they compare directly with
		/// GetImageRectangle.
		/// </summary>
		private Rectangle GetCropFrameRectangle()
		{
			var cropFramePos = cropFrame.CalcPositionInSpaceOf(image.ParentWidget);
			Vector2 topLeft = cropFramePos - cropFrame.Size * cropFrame.Pivot;
			Vector2 bottomRight = cropFramePos + cropFrame.Size * (Vector2.One - cropFrame.Pivot);
			return new Rectangle(topLeft, bottomRight);
		}

		/// <summary>
		/// Eases the scale toward GetWantedImageScale at a constant 2.5 scale units per second,
		/// snapping when the remainder is smaller than one frame's step.
		/// </summary>
		private void RescaleImageToFrame(float delta)
		{
			float wantedScale = GetWantedImageScale();
			float direction = wantedScale - image.Scale.X;
			float rescaleSpeed = RescaleImageToFrameSpeed;
			if (Mathf.Abs(direction) < rescaleSpeed * delta)
			{
				image.Scale = Vector2.One * wantedScale;
			}
			else
			{
				image.Scale += Vector2.One * rescaleSpeed * delta * Mathf.Sign(direction);
			}
		}

		/// <summary>
		/// Smallest uniform scale at which the image covers the frame on both axes: a 200x200 frame
		/// and a 400x800 image give ratios of 0.5 and 0.25, so the result is 0.5.
		/// </summary>
		private float GetMinScale()
		{
			var frameSize = cropFrame.Size;
			var scaleToFit = frameSize / image.Size;
			var scale = Mathf.Max(scaleToFit.X, scaleToFit.Y);
			return scale;
		}

		private float GetMaxScale()
		{
			var cropFrameRectangle = GetCropFrameRectangle();
			return Mathf.Max(GetMinScale(), cropFrameRectangle.Width);
		}

		private float GetWantedImageScale()
		{
			float minScale = GetMinScale();
			float maxScale = GetMaxScale();
			return Mathf.Clamp(image.Scale.X, minScale, maxScale);
		}

		/// <summary>
		/// Besides returning the rectangle, writes the wanted scale and position to the image.
		/// Frame corners become fractions of the image rectangle and are multiplied by the bitmap
		/// size. An image rectangle from 0 to 400, a frame from 100 to 300 and an 800-pixel bitmap
		/// give 0.25..0.75, that is 200..600 pixels. Edges are then clamped to 0 and to width or
		/// height minus one.
		/// </summary>
		private Rectangle GetCropRectangle()
		{
			var position = GetWantedImagePosition();
			var scale = GetWantedImageScale();
			image.Scale = Vector2.One * scale;
			image.Position = position;
			var imageRect = GetImageRectangle();
			var frameRect = GetCropFrameRectangle();
			var normalizedA = (frameRect.A - imageRect.A) / imageRect.Size;
			var normalizedB = (frameRect.B - imageRect.A) / imageRect.Size;
			var cropRect = new Rectangle(normalizedA * bitmap.Size, normalizedB * bitmap.Size);
			if (cropRect.Left < 0)
			{
				cropRect.Left = 0;
			}
			if (cropRect.Top < 0)
			{
				cropRect.Top = 0;
			}
			if (cropRect.Right > bitmap.Width - 1)
			{
				cropRect.Right = bitmap.Width - 1;
			}
			if (cropRect.Bottom > bitmap.Height - 1)
			{
				cropRect.Bottom = bitmap.Height - 1;
			}
			return cropRect;
		}

		private void BackButton_Clicked()
		{
			Close();
		}

		private void OkButton_Clicked()
		{
			// A bitmap clone is stored with the rectangle from GetCropRectangle, which first
			// settles the image at its wanted scale and position.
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
		private void CancelButton_Clicked()
		{
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			CancelButton_Clicked();
			return true;
		}

		/// <summary>
		/// Applies a uniform scale from the smaller container-to-widget ratio so the whole widget
		/// fits, then places its pivot at the same relative point of the container.
		/// </summary>
		private static void FitToContainer(Widget widget)
		{
			var container = widget.Parent.AsWidget;
			var scaleX = container.Width / widget.Width;
			var scaleY = container.Height / widget.Height;
			var scale = Mathf.Min(scaleX, scaleY);
			widget.Scale = Vector2.One * scale;
			widget.Position = widget.Pivot * container.Size;
		}

		private class DragData
		{
			public Vector2 SavedMousePosition;
			public Vector2 SavedWidgetPosition;
		}

		private class ZoomData
		{
			public float Distance;
		}

		private const float MoveImageToFrameBordersSpeedCoef = 5;
		private const float MoveImageToFrameBordersMinSpeed = 400;
		private const float RescaleImageToFrameSpeed = 2.5f;
	}
}
