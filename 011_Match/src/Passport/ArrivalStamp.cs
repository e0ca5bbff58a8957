/*
 * Shows a city's arrival stamp on its passport page. For a city in flow, Add plays "Got" when
 * immediate or "Get" otherwise on the root and the optional background, loads the city's Stamp
 * scene and plays the label's "Arrival". For any other city both play "None".
 */
using Lime;

namespace Match.Passport
{
	public class ArrivalStamp 
	{
		protected Widget Root { get; private set; }

		protected Widget StampBG { get; private set; }

		protected City City { get; private set; }
		
		public bool IsAnimating => Root.DefaultAnimation.IsRunning;

		public ArrivalStamp(Widget root, City city) : this(root, null, city) { }

		public ArrivalStamp(Widget root, Widget stampBG, City city) 
		{
			City = city;
			Root = root;
			StampBG = stampBG;
		}
		
		public void Add(bool immediate) 
		{
			if (City.IsInFlow()) {
				Root.RunAnimation(immediate ? "Got" : "Get");
				StampBG?.RunAnimation(immediate ? "Got" : "Get");
				Root["Stamp"].ReplaceContent(Node.Load(City.GetDirectoryPath() + "/Stamp"));
				Root["Label"].RunAnimation("Arrival");
			} else {
				Root.RunAnimation("None");
				StampBG?.RunAnimation("None");
			}
		}
	}
}
