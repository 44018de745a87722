using UnityEngine;

public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    // Start is called before the first frame update
    void Start()
    {
        // The last Start to run sets instance. The object survives scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
