using System;
using System.Threading;
using System.Threading.Tasks;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles
{
    /// <summary>
    /// Preloads what a role works with: the role's profile (RoleProfileFactory, a generic profile
    /// for unknown roles) fetches its lookups on the calling thread (ExecuteAsync), then builds its
    /// DataWindows on the UI thread (ExecuteSync), because those are controls.
    /// </summary>
    public static class RoleProfileLoader
    {
        public static void Load(string roleGroupCode)
        {
            if (string.IsNullOrEmpty(roleGroupCode))
            {
                return;
            }
            RoleProfile profile = RoleProfileFactory.GetProfile(roleGroupCode);
            profile.ExecuteAsync();

            if (profile.UIThreadTaskScheduler != null)
            {
                Task.Factory.StartNew(new Action(profile.ExecuteSync), CancellationToken.None, TaskCreationOptions.None, profile.UIThreadTaskScheduler)
                    .ContinueWith(t => VSDebug.WriteLine(t.Exception.ToString()), TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                RISShellView.getInstance().BeginInvoke(new Action(profile.ExecuteSync));
            }
        }
    }
}
