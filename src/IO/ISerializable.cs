/*
 * Contract for types that write themselves to binary streams and read themselves back.
 */
using System.IO;

namespace IO
{
	public interface ISerializable
	{
		void WriteToStream(BinaryWriter bw);
		void ReadFromStream(BinaryReader br);
	}
}
