// Stand-in for the piece of the publisher SDK binding (Com.Zenteza.Publisher) that 008 names but does not hold.
// Compiled into 008's own project, as the binding would hold it.
namespace Com.Zenteza.Publisher
{
	public class Orientation : Java.Lang.Object { }
}
