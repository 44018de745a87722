using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.Auth;
using UnityEngine;

/// <summary>
/// Signs in to Firebase Auth with the Play Games tokens and logs Analytics events. Kept across
/// scene loads; a copy that a reloaded scene brings is destroyed.
/// </summary>
public class FirebaseObject : MonoBehaviour
{
    public static FirebaseObject Instance;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void FirebaseAuthGame(string authCode)
    {
        SignIn(PlayGamesAuthProvider.GetCredential(authCode));
    }

    public void FirebaseAuthPlus(string idToken, string authCode)
    {
        SignIn(GoogleAuthProvider.GetCredential(idToken, authCode));
    }

    public void LogEvent(string name, string parameterName, long value)
    {
        FirebaseAnalytics.LogEvent(name, parameterName, value);
    }

    private void SignIn(Credential credential)
    {
        FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log($"(Firebase) SignIn - Exception: {task.Exception.InnerException.Message}");
            }
            else
            {
                Debug.Log($"(Firebase) SignIn: {task.Result.ProviderId}");
            }
        }, TaskContinuationOptions.ExecuteSynchronously);
    }
}
