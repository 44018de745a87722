/*
 * Logs the tag of anything that hits the gate and destroys objects tagged "Enemy" 0.2 seconds
 * later.
 */
using UnityEngine;

public class GateController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("Wall: " + collision.gameObject.tag);
        if(collision.gameObject.tag == "Enemy")
        {
            Destroy(collision.gameObject, 0.2f);
        }

    }


}
