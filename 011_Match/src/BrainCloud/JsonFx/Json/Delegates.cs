/*
 * Callback signature that writes a value of type T through a JsonWriter.
 */
namespace BrainCloud.JsonFx.Json
{
	public delegate void WriteDelegate<T>(JsonWriter writer, T value);
}
