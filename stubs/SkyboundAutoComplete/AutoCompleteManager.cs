// Stand-in for Skybound's AutoCompleteManager: the component that a form keeps for its auto-complete text
// boxes. It joins the form's component container, so the form's Dispose releases it.
using System.ComponentModel;

namespace Skybound.AutoComplete
{
    public class AutoCompleteManager : Component
    {
        public AutoCompleteManager()
        {
        }

        public AutoCompleteManager(IContainer container)
        {
            container.Add(this);
        }
    }
}
