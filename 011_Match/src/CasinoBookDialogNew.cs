/*
 * Runs the Las Vegas casino book as a paged scroller. The constructor builds the page list (cover,
 * name page, then casino pages created by reflection), wires the play and close buttons and starts
 * OpenTask. OpenTask plays the opening animations, activates the first two pages and may scroll to
 * the last visited casino page, then hands over to the endless Update loop. Update either snaps
 * the resting position to the nearest page through Bounce or, on a press, starts inertial
 * scrolling. Every scroll runs as scrollingTask, which StartScrolling replaces and StopScrolling
 * disposes, and a finished ScrollTo calls OnScrollStopped to activate the pages in view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Match
{
	using Lime;

	public class CasinoBookDialogNew : Dialog
	{
		/// <summary>
		/// Receives the chosen casino page index, or -1 when the book is closed without one.
		/// </summary>
		private readonly Action<int> onClose;
		private readonly Widget scroll;

		/// <summary>
		/// Mouse swipes are measured along the vertical axis in portrait and along the horizontal
		/// axis otherwise.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();

			if (The.Application.IsPortraitOrientation)
				this.mouseScrollDirection = ScrollDirection.Vertical;
			else
				this.mouseScrollDirection = ScrollDirection.Horizontal;
		}

		/// <summary>
		/// Indices outside the page list are ignored, so callers may pass neighbours past either
		/// end.
		/// </summary>
		private void ActivatePage(int idx)
		{
			if (pages.Count > idx && idx >= 0)
				pages[idx].Activate();
		}

		private void DeactivatePage(int idx)
		{

			if (pages.Count > idx && idx >= 0)
				pages[idx].Deactivate();
		}
		private ScrollDirection scrollDirection;
		private ScrollDirection mouseScrollDirection;
		private WindowInput Input { get { return Window.Current.Input; } }
		/// <summary>
		/// Set and cleared through CasinoBookFirstPage's callbacks while a name must be entered; it
		/// blocks dragging and Close.
		/// </summary>
		bool Locked;

		/// <summary>
		/// Page index of the last handled stop; OnScrollStopped reshuffles pages only when this
		/// changes.
		/// </summary>
		int lastScrollIdx = -1;
		public float ContentLength;
		public float ScrollPosition
		{
			// The container moves opposite to the scroll, so its negated position projected on the
			// scroll axis is the scroll position.
			get { return this.ProjectToScrollAxis(-this.scroll.Position); }
			set { this.SetScrollPosition(value); }
		}

		public float MinScrollPosition { get { return 0; } }
		/// <summary>
		/// The scroll range runs from 0 to the rounded page size times visiblePageCount.
		/// </summary>
		public float MaxScrollPosition { get { return this.pageSize.Round() * visiblePageCount; }}
		public float BounceZoneThickness = 100;
		/// <summary>
		/// Inertial scrolling may run up to 0.8 of a page past either end before Bounce pulls it
		/// back.
		/// </summary>
		public float MaxOverscroll
		{
			get
			{
				return this.pageSize * 0.8f;
			}
		}

		public float ScrollToItemVelocity = 800;
		public bool ScrollWhenContentFits = true;

		private float pageSize
		{
			get { return this.ProjectToScrollAxis(this.scroll.Size); }
		}

		/// <summary>
		/// Index 0 is the cover and index 1 the name page; the page built from CasinoPage01 sits at
		/// index 2.
		/// </summary>
		private readonly List<CasinoBookPage> pages = new List<CasinoBookPage>();

		private int visiblePageCount;

		public CasinoBookDialogNew(Action<int> onClose) : base("Game/Levels/LasVegas/CasinoBookNEW", null, Layer.Dialog, true, City.LasVegas, false, DataTracking.PurchaseLocation.None)
		{

			scroll = Root["ScrollingContainer"];

			pages.Add(new CasinoBookPage(Root["Cover"]));
			pages.Add(new CasinoBookFirstPage(Root["FirstPage"], Root, () => { Locked = true; }, () =>
			{
				Locked = false; ScrollTo(pageSize * 1);
			})
			);

			// Upper bound for the scroll range and the play buttons; it is lowered below when a
			// page is not Available.
			visiblePageCount = 18;

			// Only CasinoPageNN nodes that exist get a page object. The loop stops after the first
			// page whose build state is not Available, so that page is the last one reachable.
			for (int i = 0; i < 18; i++)
			{
				if (Root.TryFindNode(string.Format("CasinoPage{0}", (i + 1).ToString("D2"))) != null)
				{


					// The page class is looked up by name in CasinoBookPageCasino's assembly and
					// must have a public constructor that takes one Widget.
					ConstructorInfo pageRefreshCtor =
						typeof(CasinoBookPageCasino).Assembly.GetType(typeof(CasinoBookPageCasino).Namespace + string.Format(".CasinoBookCasino{0}Page", i.ToString("D2")))
							.GetConstructor(new[] { typeof(Widget) });

					pages.Add((CasinoBookPageCasino) pageRefreshCtor.Invoke(new object[] { Root[string.Format("CasinoPage{0}", (i + 1).ToString("D2"))] }));

					if (CityConfigs.GetLVConfig().KBBuildStates[i] != LasVegasKBBuildState.Available)
					{
						visiblePageCount = i + 1;
						break; }

				}  
			}

			// All pages start inactive; OpenTask and OnScrollStopped activate them as they come
			// into view.
			for(int i = 0; i < pages.Count; i++)
				pages[i].Deactivate();


			for(int i=0; i < visiblePageCount; i++)
			{
				var iClone = i;
				// iClone pins the loop value for the closure. Play reports the page index and
				// closes through base.Close, so the Locked check in Close is not applied.
				Root[string.Format("CasinoPage{0}/BtnPlay", (i + 1).ToString("00"))].Clicked = () => { onClose.SafeInvoke(iClone); base.Close(); };
			}
			Root["BtnCancel"].Clicked = Close;


			Root.Tasks.Add(OpenTask());

			this.onClose = onClose;

			// Corner buttons step one page from the page under the scroll position: at 1500 with
			// pageSize 1000, right goes to 2000 and left goes to 0; ScrollTo clamps at the ends.
			Root["BtnConerR"].Clicked = () => { ScrollTo(((int)Math.Floor(ScrollPosition / pageSize) + 1) * pageSize); };
			Root["BtnConerL"].Clicked = () => { ScrollTo(((int)Math.Floor(ScrollPosition / pageSize) - 1) * pageSize); };

			(Root["PromoLasVegasIcoText"] as IText).OverflowMode = TextOverflowMode.Minify;

		}

		/// <summary>
		/// Keeps the current and next page active and the two pages on each side of that pair
		/// inactive: newIdx 3 deactivates pages 1, 2, 5 and 6 and activates 3 and 4.
		/// </summary>
		private void OnScrollStopped()
		{
			int newIdx = (int) Math.Floor(this.ScrollPosition / this.pageSize);
			if (lastScrollIdx != newIdx)
			{
				lastScrollIdx = newIdx;
				DeactivatePage(newIdx - 2);
				DeactivatePage(newIdx - 1);
				ActivatePage(newIdx);
				ActivatePage(newIdx + 1);
				DeactivatePage(newIdx + 2);
				DeactivatePage(newIdx + 3);
			}
		}


		IEnumerator<object> OpenTask()
		{
			Root.RunAnimation("Show");


			scroll.RunAnimation("Open");
			yield return Root;

			// The cover and the name page are the first two entries, so they are shown first.
			pages[0].Activate();
			pages[1].Activate();


			int lastKBIdx = The.ApplicationData.LasVegasData.LastVisitedKBIdx;

			bool nameEntered = The.SocialManager.IsConnected || !The.Progress.LVCasinoBookUserName.IsNullOrWhiteSpace();
			// Scrolls to the last visited casino page only once a name exists. Adding 2 skips the
			// cover and the name page, and the velocity grows with the index so that longer jumps
			// are not proportionally slower.
			if (lastKBIdx!=-1 && nameEntered)
				ScrollTo(pageSize * (lastKBIdx + 2), false, 800*(lastKBIdx+1));


			// Update never returns, so OpenTask keeps running it for the dialog's lifetime.
			yield return Update();
		}

		public void SetProjectedPosition(Widget w, float position)
		{
			if (this.scrollDirection == ScrollDirection.Vertical)
				w.Y = position;
			else
				w.X = position;
		}

		/// <summary>
		/// Ignored while IsBeingRefreshed is set.
		/// </summary>
		protected virtual void SetScrollPosition(float value)
		{
			if (!IsBeingRefreshed)
			{
				this.SetProjectedPosition(this.scroll, -value);
			}
		}

		/// <summary>
		/// Waits until the pointer is released or has moved 10 units, then reports whether the
		/// movement runs more along the mouse scroll axis than across it.
		/// </summary>
		IEnumerator<object> DetectSwipeAlongScrollAxisTask(TaskResult<bool> result)
		{
			var mousePos = Input.MousePosition;
			while (Input.IsMousePressed() && (Input.MousePosition - mousePos).Length < 10)
			{
				yield return null;
			}
			var d = Input.MousePosition - mousePos;
			if (mouseScrollDirection == ScrollDirection.Vertical)
				result.Value = Math.Abs(d.Y) > Math.Abs(d.X);
			else
				result.Value = Math.Abs(d.X) > Math.Abs(d.Y);
		}


		/// <summary>
		/// Clamps the target to the scroll range, then either jumps there or animates through
		/// ScrollToTask.
		/// </summary>
		public void ScrollTo(float position, bool instantly = false, float? velocity = null)
		{
			var clampedPosition = position.Clamp(MinScrollPosition, MaxScrollPosition);
			if (instantly)
			{
				this.ScrollPosition = clampedPosition;
			}
			else
			{
				this.StartScrolling(this.ScrollToTask(clampedPosition, velocity));
			}
		}


		Task scrollingTask;
		/// <summary>
		/// Only one scroll task runs at a time; starting a new one disposes the previous one.
		/// </summary>
		private void StartScrolling(IEnumerator<object> newScrollingTask)
		{
			this.StopScrolling();
			this.scrollingTask = Root.Tasks.Add(newScrollingTask);
		}

		IEnumerator<object> ScrollToTask(float position, float? velocity = null)
		{
			if (velocity == null)
				velocity = this.ScrollToItemVelocity;

			// Duration is distance divided by velocity: 2000 units at 800 per second take 2.5 s,
			// eased by SinMotion.
			float duration = Math.Abs(position - this.ScrollPosition) / velocity.Value;
			foreach (var p in Task.SinMotion(duration, this.ScrollPosition, position))
			{
				this.ScrollPosition = p;
				yield return null;
			}
			// Clearing scrollingTask lets IsScrolling, and through it Bounce, see that the scroll
			// has ended.
			this.scrollingTask = null;
			OnScrollStopped();
		}

		public bool IsScrolling()
		{
			return this.scrollingTask != null;
		}

		public void StopScrolling()
		{
			if (this.scrollingTask != null)
			{
				this.scrollingTask.Dispose();
				this.scrollingTask = null;
			}
		}

		/// <summary>
		/// Runs on each idle frame. It does nothing while a scroll task is alive, pulls an
		/// out-of-range position back to the nearest end, and otherwise snaps to the nearest page.
		/// </summary>
		void Bounce()
		{
			if (this.IsScrolling())
			{
				return;
			}
			if (this.ScrollPosition < this.MinScrollPosition)
			{
				this.ScrollTo(this.MinScrollPosition);
				return;
			}
			if (this.ScrollPosition > this.MaxScrollPosition)
			{
				this.ScrollTo(this.MaxScrollPosition);
				return;
			}

			// Rounds to the nearest page: position 1600 with pageSize 1000 gives floor(2.1) = 2,
			// so the target is 2000.
			var targetPage = Math.Floor(this.ScrollPosition / this.pageSize + 0.5) * this.pageSize;
			this.ScrollTo((float)targetPage);
		}

		public virtual bool IsDragging { get; protected set; }

		/// <summary>
		/// Endless input loop: a press over the dialog stops the current scroll and starts drag
		/// handling, and on other frames Bounce runs.
		/// </summary>
		public IEnumerator<object> Update()
		{
			while (true)
			{
				if (Root.Input.WasMousePressed() && Root.IsMouseOver())
				{
					this.StopScrolling();

					Vector2 mousePos = this.Input.MousePosition;
					var velocityMeter = new VelocityMeter();
					velocityMeter.AddSample(this.ScrollPosition);

					// With RejectOrtogonalSwipes set, a swipe running mostly across the scroll
					// axis is dropped without scrolling.
					if (RejectOrtogonalSwipes)
					{
						var r = new TaskResult<bool>();
						yield return this.DetectSwipeAlongScrollAxisTask(r);
						if (r.Value)
						{
							yield return this.HandleDragTask(velocityMeter, this.ProjectToScrollAxis(mousePos, this.mouseScrollDirection));
						}

					}
					else
					{
						yield return this.HandleDragTask(velocityMeter, this.ProjectToScrollAxis(mousePos, this.mouseScrollDirection));
					}

				}
				else
				{
					this.Bounce();
					yield return null;
				}
			}
		}

		/// <summary>
		/// Velocity decays by 20 × delta each frame, about a third per frame at 60 frames per
		/// second, until it falls under 40. The position is rounded and held within MaxOverscroll
		/// of the range.
		/// </summary>
		IEnumerator<object> InertialScrollingTask(float velocity)
		{
			while (true)
			{
				float delta = Task.Current.Delta;
				float drag = 20.0f;
				velocity -= velocity * drag * delta;
				if (Math.Abs(velocity) < 40)
				{
					break;
				}
				this.ScrollPosition = Mathf.Clamp(
					(float)(this.ScrollPosition + velocity * delta).Round(),
					this.MinScrollPosition - this.MaxOverscroll,
					this.MaxScrollPosition + this.MaxOverscroll);
				yield return null;
			}
			this.scrollingTask = null;
		}

		public float ProjectToScrollAxis(Vector2 vector, ScrollDirection? dir = null)
		{
			dir = dir ?? this.scrollDirection;
			return dir.Value == ScrollDirection.Horizontal ? vector.X : vector.Y;
		}

		/// <summary>
		/// Returns at once while Locked; otherwise it starts inertial scrolling from the meter's
		/// velocity.
		/// </summary>
		IEnumerator<object> HandleDragTask(VelocityMeter velocityMeter, float mouseProjectedPosition)
		{
			if (Locked)
				yield break;

			this.IsBeingRefreshed = false;
			this.IsDragging = true;
			StartScrolling(InertialScrollingTask(velocityMeter.CalcVelocity()));
			this.IsDragging = false;
		}


		private float ClampScrollPositionWithinBounceZone(float scrollPosition)
		{
			float bounceResistance = 1f / 3.0f;

			if (scrollPosition < 0)
			{
				return (scrollPosition * bounceResistance).Clamp(-this.BounceZoneThickness, 0);
			}
			else if (scrollPosition > this.MaxScrollPosition)
			{
				return ((scrollPosition - this.MaxScrollPosition) * bounceResistance).Clamp(0, this.BounceZoneThickness) + this.MaxScrollPosition;
			}
			else
			{
				return scrollPosition;
			}
		}

		public bool RejectOrtogonalSwipes { get; set; }
		protected bool IsBeingRefreshed { get; set; }

		/// <summary>
		/// Estimates scroll velocity from the position samples of the last 0.15 s.
		/// </summary>
		class VelocityMeter
		{
			private const float MeasureTimeInterval = 0.15f;

			struct Sample
			{
				public float Position;

				public DateTime Time;
			}

			private readonly List<Sample> samples = new List<Sample>();

			public void AddSample(float position)
			{
				var timeStamp = DateTime.Now;
				// A sample with the same timestamp as the previous one is skipped.
				if (samples.Count > 0 && samples[samples.Count - 1].Time == timeStamp)
				{
					return;
				}
				samples.Add(new Sample { Position = position, Time = timeStamp });
				samples.RemoveAll(s => (timeStamp - s.Time).TotalSeconds > MeasureTimeInterval);
			}

			/// <summary>
			/// Velocity is the position change between the oldest and newest samples divided by
			/// their time gap; fewer than two samples give 0.
			/// </summary>
			public float CalcVelocity()
			{
				if (samples.Count < 2)
				{
					return 0;
				}
				var s0 = samples.First();
				var s1 = samples.Last();
				float dt = (float)(s1.Time - s0.Time).TotalSeconds;
				float dx = s1.Position - s0.Position;
				return dx / dt;
			}
		}

		/// <summary>
		/// passes info about opened KBIdx (-1: casinobook closed)
		/// </summary>
		public void CloseWithKB(int kbIdx)
		{
			onClose.SafeInvoke(kbIdx);
			base.Close();
		}
		/// <summary>
		/// While Locked, closing is refused; otherwise onClose receives -1.
		/// </summary>
		public override void Close()
		{
			if (Locked)
				return;
			onClose.SafeInvoke(-1);
			base.Close();
		}
		/// <summary>
		/// Goes through Close, so it is refused while Locked, and the key is reported as handled
		/// either way.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
