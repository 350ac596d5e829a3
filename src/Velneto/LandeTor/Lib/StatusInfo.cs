namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// A status that a study can move to: its key and its display name.
    /// </summary>
    public class StatusInfo
    {
        public StatusInfo(decimal aStatusKey, string aName)
        {
            StatusKey = aStatusKey;
            Name = aName;
        }

        public decimal StatusKey { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
