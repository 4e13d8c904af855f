/*
 * Base class for every table record: a ushort mID used as the map key, and ReadFromStream to fill
 * the rest.
 */
using System.IO;

namespace StaticData{ 
	public abstract class BaseDataObject
	{
		public ushort mID;
		public abstract void ReadFromStream (BinaryReader br);
	}
}
