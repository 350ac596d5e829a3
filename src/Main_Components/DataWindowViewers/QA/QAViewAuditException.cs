/*
 * Exception type that only carries a message string, passed unchanged to the base Exception.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    public class QAViewAuditException : Exception
    {
        public QAViewAuditException(string sException) : base(sException)
        {
        }
    }
}
