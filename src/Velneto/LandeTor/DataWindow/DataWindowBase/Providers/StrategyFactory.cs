using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers
{
    /// <summary>
    /// Makes the strategies that layouts name; the shell registers each strategy type under its
    /// Identifier (BaseFactory.addType(typeof(StrategyFactory), ...)).
    /// </summary>
    public class StrategyFactory : BaseFactory
    {
        private static readonly StrategyFactory mInstance = new StrategyFactory();

        protected StrategyFactory()
            : base(typeof(IStrategy))
        {
        }

        public static IStrategy getStrategy(string aIdentifier)
        {
            return (IStrategy)mInstance.getObject(aIdentifier);
        }
    }
}
