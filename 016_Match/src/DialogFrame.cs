#if TM_GAME

namespace Match
{
	using Lime;

	public class DialogFrame : Frame
	{
		public bool Hidden { get; set; }

		public DialogFrame() : base ()
		{
		}

		public DialogFrame(string path) : base(path)
		{
		}

		public override void AddToRenderChain(RenderChain chain)
		{
			if (Hidden == false) {
				base.AddToRenderChain(chain);
			}
		}
	}
}
#endif
