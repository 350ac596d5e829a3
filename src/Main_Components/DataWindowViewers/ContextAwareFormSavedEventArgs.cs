using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
   /// <summary>
   /// This class is used to package up the web method and context for the saves.
   /// </summary>
   public class ContextAwareFormSavedEventArgs : EventArgs
   {
      private string mWebMethod = "";

      private RISContext mContext = null;

      /// <summary>
      /// Both values are stored as passed, with no null check. There are no setters, so they never
      /// change after construction.
      /// </summary>
      public ContextAwareFormSavedEventArgs(string aWebMethod, RISContext aContext)
      {
         mWebMethod = aWebMethod;
         mContext = aContext;
      }

      public string WebMethod
      {
         get
         {
            return mWebMethod;
         }
      }

      public RISContext Context
      {
         get
         {
            return mContext;
         }
      }
   }
}
