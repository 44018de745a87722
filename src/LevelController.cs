using UnityEngine;

public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    // Start is called before the first frame update
    void Start()
    {
        // The first instance survives scene loads; the copy that a reloaded scene brings is destroyed.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
