namespace Sticky.Utils.Data
{
	/// <summary>
	/// A named DataContainer that LocalDataManager loads and saves as one file.
	/// </summary>
	public class DataPacket : DataContainer
	{
		public readonly string Name;

		public DataPacket(string name)
		{
			Name = name;
		}
	}
}
