namespace Qualerex.RulesEngine
{
    /// <summary>
    /// The kind of data a group of rule sets is written for, named after its root element.
    /// </summary>
    public class RuleSetRepositoryDefinition
    {
        public RuleSetRepositoryDefinition(string aName)
        {
            Name = aName;
        }

        public string Name { get; private set; }
    }
}
