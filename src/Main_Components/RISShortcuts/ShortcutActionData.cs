/*
 * Pairs an arbitrary object with an optional shortcut action value, both readable and replaceable
 * after construction through plain get/set properties.
 */
using System;
using static Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums;

namespace Velneto.LandeTor.UI.Main_Components.RISShortcuts
{
    public class ShortcutActionData
    {
        private Object obj;
        public Object Obj
        {
            get { return obj; }
            set { obj = value; }
        }

        private ShortcutAction? actionEnum;
        public ShortcutAction? ActionEnum
        {
            get { return actionEnum; }
            set { actionEnum = value; }
        }

        /// <summary>
        /// A null actionEnum is accepted and stored as is, leaving the pair without an action.
        /// </summary>
        public ShortcutActionData(Object obj, ShortcutAction? actionEnum)
        {            
            Obj = obj;
            this.actionEnum = actionEnum;
        }
    }
}
