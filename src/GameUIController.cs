/*
 * Tracks the wall's health, caps it at its starting value, and redraws the health bar from it
 * every frame. When damage brings it to zero or below, it shows "Game Over!" through a
 * TextMoveFade on the same object.
 */
using UnityEngine;

public class GameUIController : MonoBehaviour
{
    private TextMoveFade textMove;

    public SimpleHealthBar WallHealthBar;
    private float currentWallHealth;

    public float CurrentWallHealth { 
        get => currentWallHealth;
        // The setter caps health at StartingWallHealth, so 990 + 50 becomes 1000. There is no
        // lower bound, so repeated damage drives the value below zero.
        set { 
            currentWallHealth = value;
            if (currentWallHealth >= StartingWallHealth)
            {
                currentWallHealth = StartingWallHealth;
            }
        }
    }

    public int StartingWallHealth = 1000;

    public int Level = 1;

    public GameObject Player;
    public GameObject Gate;

    public GameObject Background;
    public Material BG1, BG2;

    public int EnemyCount = 15;

    // Start is called before the first frame update
    void Start()
    {
        currentWallHealth = StartingWallHealth;
        textMove = GetComponent<TextMoveFade>();
    }

    // Update is called once per frame
    void Update()
    {
        WallHealthBar.UpdateBar(currentWallHealth, StartingWallHealth);
    }

    public void GiveDamage(float damage)
    {
        CurrentWallHealth -= damage;
        if(currentWallHealth <= 0)
        {
            textMove.ShowTextOnScreen("Game Over!", 4);
        }

    }

}
