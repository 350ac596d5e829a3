namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// A class that a BaseFactory makes and that names its own identifier.
    /// </summary>
    public interface IFactorable
    {
        string getFactoryIdentifier();
    }
}
