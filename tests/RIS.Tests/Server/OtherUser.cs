using AuthServer.Proxy;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Xunit;

namespace RIS.Tests.Server
{
    /// <summary>
    /// A second user working at the same time: a separate data store signed in with its own token,
    /// the way the program signs in a second user for a signature.
    /// </summary>
    public static class OtherUser
    {
        public static RISDataStore SignIn(string aUser)
        {
            AuthServerProxy auth = AuthServerProxy.NewInstance;
            Assert.True(auth.doLogin(aUser, Session.PasswordOf(aUser), string.Empty).Result.LoginSuccessful);
            RISDataStore store = RISDataStore.getNewInstance();
            store.mIsSignatureUser = true;
            store.mSignatureUserToken = auth.Token;
            store.logonVerification();
            return store;
        }
    }
}
