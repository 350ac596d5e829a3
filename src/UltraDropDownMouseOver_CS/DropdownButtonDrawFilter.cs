/*
 * Makes idle split buttons look like toolbar buttons while the mouse is over them, with
 * Infragistics themed drawing. GetPhasesToFilter asks only for split-button and drop-down-arrow
 * elements, and only at the before-back-color phase. DrawElement then paints the toolbar
 * background itself when the button is neither dropped down nor under the mouse. It returns false,
 * so the element's own drawing still runs after this background.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using System.Windows.Forms;

namespace UltraDropDownMouseOver_CS
{
    internal class DropdownButtonDrawFilter : IUIElementDrawFilter
    {
        #region IUIElementDrawFilter Members

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Always draw the background style of the split button elements.
            if (drawParams.Element is SplitButtonUIElement || drawParams.Element is SplitButtonDropDownUIElement)
                return DrawPhase.BeforeDrawBackColor;

            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            if (DrawPhase.BeforeDrawBackColor == drawPhase)
            {
                ButtonUIElementBase buttonElement = drawParams.Element as ButtonUIElementBase;

                if (buttonElement != null)
                {
                    UltraDropDownButton ddButton = drawParams.ControlElement.Control as UltraDropDownButton;
                    UIElementButtonState state = buttonElement.ButtonState;
                    // True only for the Normal style; that style and the others get different
                    // themed drawing arguments below.
                    bool noNewLookRV = ddButton.Style == SplitButtonDisplayStyle.Normal;

                    // Hovered or dropped-down buttons are left to the default drawing.
                    if (!ddButton.IsDroppedDown && !buttonElement.IsMouseOver)
                    {
                        bool draw = true;
                        // In Normal style, both halves are drawn as hovered, but only while
                        // neither half is pressed; a press on either half suppresses this drawing.
                        if (noNewLookRV)
                        {
                            // The sibling half sits under the same parent, so a main-button
                            // element looks for the arrow element and the arrow element looks for
                            // the main button.
                            ButtonUIElementBase otherButtonElement =
                                drawParams.Element.Parent.GetDescendant(
                                                                                drawParams.Element is SplitButtonUIElement ?
                                                                                typeof(SplitButtonDropDownUIElement) :
                                                                                typeof(SplitButtonUIElement)) as ButtonUIElementBase;
                            if (!buttonElement.IsMouseDown && !otherButtonElement.IsMouseDown)
                                state |= UIElementButtonState.MouseOver;
                            else
                                draw = false;
                        }

                        if (draw)
                        {
                            // The second argument is true for every non-Normal style, and in
                            // Normal style only for the drop-down arrow part.
                            XPThemes.ToolBar.DrawToolbarButton(noNewLookRV,
                                        !noNewLookRV || drawParams.Element is SplitButtonDropDownUIElement,
                                        state, ref drawParams, drawParams.Element.Rect, drawParams.InvalidRect);
                        }
                    }
                }
            }

            return false;
        }

        #endregion // IUIElementDrawFilter Members
    }
}
