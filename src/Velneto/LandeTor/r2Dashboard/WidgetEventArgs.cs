/*
 * Holds one load report: the widget, its stage, and an exception that WidgetDataManager sets only
 * for EndedWithError and leaves null otherwise.
 */
using System;

namespace Velneto.LandeTor.r2Dashboard
{
    public class WidgetEventArgs : EventArgs
    {
        public WidgetEventArgs(IWidget aWidget, WidgetDataRetrivalState aState, Exception aError)
        {
            Widget = aWidget;
            RetrivalState = aState;
            Error = aError;
        }

        public IWidget Widget { get; private set; }

        public WidgetDataRetrivalState RetrivalState { get; private set; }

        public Exception Error { get; private set; }
    }
}
