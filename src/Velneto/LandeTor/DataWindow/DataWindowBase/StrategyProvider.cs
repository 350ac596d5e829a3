/*
 * Builds and runs the strategies named in a DataWindow's layout. AddStrategy creates each strategy
 * through StrategyFactory and turns its parameter names into controls found anywhere in the
 * window. It checks them against the strategy's RequiredParameterAttribute declarations, hands
 * them to LoadParameters and wires plain buttons and tree views to run the strategy. Each strategy
 * is kept in mStrategies together with its controls, in the order it was added. PerformStrategies,
 * OnLoad, ClearState and GetStrategyByType all walk that list, so only strategies added before
 * those calls take part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// The strategies a DataWindow's layout names, each with its parameter controls.
    /// </summary>
    public class StrategyProvider
    {
        private readonly DataWindow mDataWindow;
        /// <summary>
        /// A list of pairs rather than a dictionary keeps the order in which strategies were added;
        /// each pair holds a strategy and its parameter controls, keyed by parameter name.
        /// </summary>
        private readonly List<KeyValuePair<IStrategy, Dictionary<string, Control>>> mStrategies = new List<KeyValuePair<IStrategy, Dictionary<string, Control>>>();

        public StrategyProvider(DataWindow aDataWindow)
        {
            mDataWindow = aDataWindow;
        }

        public void AddStrategy(DataWindowLayout.StrategyLayout aLayout)
        {
            IStrategy strategy;
            try
            {
                // Any factory failure is rethrown as a configuration error that names the
                // identifier and the window.
                strategy = StrategyFactory.getStrategy(aLayout.Identifier);
            }
            catch (Exception e)
            {
                throw new DataWindowConfigurationException("Unknown strategy '" + aLayout.Identifier + "' in " + mDataWindow.Name + ": " + e.Message);
            }
            Dictionary<string, Control> parameters = new Dictionary<string, Control>();
            // Each layout parameter maps a parameter name (Key) to a control name (Value).
            // Controls.Find searches nested containers too, and when several controls share the
            // name the first one found is used.
            foreach (KeyValuePair<string, string> p in aLayout.Parameters)
            {
                Control[] found = mDataWindow.Controls.Find(p.Value, true);
                if (found.Length == 0)
                {
                    throw new DataWindowConfigurationException("Strategy " + aLayout.Identifier + ": no field named " + p.Value);
                }
                parameters[p.Key] = found[0];
            }
            // Checked before LoadParameters, so a strategy never receives a missing parameter or a
            // control of the wrong type. Because the check uses IsInstanceOfType, a subclass of
            // the required control type also passes.
            foreach (RequiredParameterAttribute required in strategy.GetType().GetCustomAttributes(typeof(RequiredParameterAttribute), true))
            {
                if (!parameters.ContainsKey(required.Name) || !required.ControlType.IsInstanceOfType(parameters[required.Name]))
                {
                    throw new DataWindowConfigurationException("Strategy " + aLayout.Identifier + " needs parameter " + required.Name + " of type " + required.ControlType.Name);
                }
            }
            strategy.LoadParameters(parameters);
            // CheckBox and RadioButton also derive from ButtonBase and are excluded, so only push
            // buttons run the strategy on Click. Distinct gives a control used under two parameter
            // names a single handler per strategy.
            foreach (Control c in parameters.Values.Distinct())
            {
                // The copy gives each delegate its own captured variable, so every handler passes
                // its own control.
                Control control = c;
                if (control is ButtonBase && !(control is CheckBox) && !(control is RadioButton))
                {
                    control.Click += delegate { strategy.PerformStrategy(mDataWindow, control); };
                }
                else if (control is TreeView)
                {
                    ((TreeView)control).AfterSelect += delegate { strategy.PerformStrategy(mDataWindow, control); };
                }
            }
            // The strategy is stored only after every check has passed; a throw leaves mStrategies
            // unchanged.
            mStrategies.Add(new KeyValuePair<IStrategy, Dictionary<string, Control>>(strategy, parameters));
        }

        /// <summary>
        /// Runs the strategies that take this field control as a parameter (the window calls this
        /// after a user edit of the field).
        /// </summary>
        public void PerformStrategies(Control aSender)
        {
            // The loop works on a snapshot, so mStrategies can be changed from inside
            // PerformStrategy without breaking the enumeration.
            foreach (KeyValuePair<IStrategy, Dictionary<string, Control>> s in mStrategies.ToList())
            {
                if (s.Value.ContainsValue(aSender))
                {
                    s.Key.PerformStrategy(mDataWindow, aSender);
                }
            }
        }

        /// <summary>
        /// Called after the window's data is loaded: OnLoad for the loadable strategies,
        /// PerformStrategy with the first parameter control for the others.
        /// </summary>
        public void OnLoad()
        {
            foreach (KeyValuePair<IStrategy, Dictionary<string, Control>> s in mStrategies.ToList())
            {
                if (s.Key is IStrategyOnLoadAndClearable)
                {
                    ((IStrategyOnLoadAndClearable)s.Key).OnLoad();
                }
                else
                {
                    // Receives the first control the dictionary yields, or null when the strategy
                    // has no parameters.
                    s.Key.PerformStrategy(mDataWindow, s.Value.Values.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Only strategies that implement IStrategyOnLoadAndClearable are reset; the others keep
        /// their state.
        /// </summary>
        public void ClearState()
        {
            foreach (IStrategyOnLoadAndClearable s in mStrategies.Select(p => p.Key).OfType<IStrategyOnLoadAndClearable>())
            {
                s.ClearState();
            }
        }

        public List<IStrategy> GetStrategyByType(Type aType)
        {
            // IsInstanceOfType also matches subclasses and interface implementations. The result
            // is empty, never null, when nothing matches.
            return mStrategies.Select(p => p.Key).Where(s => aType.IsInstanceOfType(s)).ToList();
        }
    }
}
