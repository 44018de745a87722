// A plain stand-in for the Firebase plug-in's Auth and Analytics: it signs a user in for a
// credential at once and prints each analytics event.
using System;
using System.Threading.Tasks;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Console.WriteLine("analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}

namespace Firebase.Auth
{
    public class Credential
    {
        internal string provider, token;
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential { provider = "playgames.google.com", token = serverAuthCode };
        }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential { provider = "google.com", token = idToken };
        }
    }

    public class FirebaseUser
    {
        public string ProviderId;
    }

    public class FirebaseAuth
    {
        public static readonly FirebaseAuth DefaultInstance = new FirebaseAuth();

        // Completes at once; a credential with no token is refused.
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (string.IsNullOrEmpty(credential.token))
            {
                return Task.FromException<FirebaseUser>(new ArgumentException("The credential has no token."));
            }
            return Task.FromResult(new FirebaseUser { ProviderId = credential.provider });
        }
    }
}
