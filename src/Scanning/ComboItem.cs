/*
 * Holds a display name and a decimal key, both fixed at construction; ToString returns the name
 * for display.
 */
namespace Velneto.LandeTor.UI.Scanning
{

	public class ComboItem
	{
		public string mName
		{
			get; 
			private set;
		}
		public decimal mKey
		{
			get; 
			private set;
		}
		public ComboItem(string name, decimal key)
		{
			mName = name;
			mKey = key;
		}
		public override string ToString()
		{
			return mName;
		}
	} //class
} // namespace
