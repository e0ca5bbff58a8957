/*
 * Drives an animated passport stamp widget. Add either plays the full "Get" animation or jumps to
 * the settled "Got" state, then sets the label and stamp animations from ids that subclasses
 * supply. DepartureStamp labels itself "Departure" and takes its stamp look from the next city's
 * id.
 */
using Lime;

namespace Match.Passport
{
	abstract class TransitionStamp
	{
		protected abstract string GetLabelId();

		protected abstract string GetAppearanceId();

		protected Widget Root { get; private set; }
        protected City City { get; private set; }

        /// <summary>
        /// True while the stamp's root widget is still running an animation.
        /// </summary>
        public bool IsAnimating { get { return Root.IsRunning; } }

        public TransitionStamp(Widget root, City city)
        {
            City = city;
            Root = root;
		}

		public void Add(bool immediate)
		{
			// An immediate add skips the stamping animation and shows the finished stamp.
			Root.RunAnimation(immediate ? "Got" : "Get");
			Root["Label"].RunAnimation(GetLabelId());
			Root["Stamp"].RunAnimation(GetAppearanceId());
		}
    }

    class DepartureStamp: TransitionStamp
	{
        public DepartureStamp(Widget root, City city):base(root, city)
        {}

        protected override string GetLabelId()
		{
		    return @"Departure";
		}

		protected override string GetAppearanceId()
		{
            return City.NextCityId();
		}
	}
}
