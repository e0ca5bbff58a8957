// Stand-in for engine members (namespace Lime): a colour from one packed value (alpha in the high byte, red in the low).

namespace Lime
{
	public partial struct Color4
	{
		public Color4(uint abgr) : this((byte)abgr, (byte)(abgr >> 8), (byte)(abgr >> 16), (byte)(abgr >> 24)) { }
	}
}
