// Stand-in for the engine's incremental hasher (namespace Lime): 64-bit FNV-1a over the written values; End32 folds it to 32 bits.
// Also a shader program built with a fourth (unused here) argument.
using System.Collections.Generic;

namespace Lime
{
	public partial class ShaderProgram
	{
		public ShaderProgram(IEnumerable<Shader> shaders, IEnumerable<AttribLocation> attribLocations, IEnumerable<Sampler> samplers, object options) : this(shaders, attribLocations, samplers) { }
	}

	public class Hasher
	{
		private ulong hash;

		public void Begin() => hash = 14695981039346656037UL;

		public void Write(string value)
		{
			foreach (var c in value) {
				Write((int)c);
			}
		}

		public void Write(int value)
		{
			for (var i = 0; i < 4; i++) {
				hash = (hash ^ (byte)(value >> (8 * i))) * 1099511628211UL;
			}
		}

		public uint End32() => (uint)(hash ^ (hash >> 32));
	}
}
