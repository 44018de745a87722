/*
 * Scrolls this renderer's main texture horizontally while the player runs, using a static speed
 * shared by all instances and its own material instance.
 */
using UnityEngine;

public class MoveOffSetController : MonoBehaviour
{
    private Material currentMaterial;
    private float offset;
    public static float speed;

    void Start()
    {
        currentMaterial = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerController.IsRunning)
        {
            offset += speed * Time.deltaTime;
            currentMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0));
        }
    }
}
