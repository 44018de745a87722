using UnityEngine;

public class GameUIController : MonoBehaviour
{
    private TextMoveFade textMove;

    public SimpleHealthBar WallHealthBar;
    private float currenWalltHealth;

    /// <summary>
    /// Setter caps health at StartingWallHealth but sets no lower bound. Starting at 1000, a 1200
    /// hit leaves -200.
    /// </summary>
    public float CurrenWalltHealth { 
        get => currenWalltHealth;
        set { 
            currenWalltHealth = value;
            if (currenWalltHealth >= StartingWallHealth)
            {
                currenWalltHealth = StartingWallHealth;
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
        currenWalltHealth = StartingWallHealth;
        textMove = GetComponent<TextMoveFade>();
    }

    // Update is called once per frame
    void Update()
    {
        WallHealthBar.UpdateBar(currenWalltHealth, StartingWallHealth);
    }

    public void GiveDamage(float damage)
    {
        CurrenWalltHealth -= damage;
        // Reads the field after the setter has capped it. Health is never raised back to zero, so
        // every later hit also shows the text.
        if(currenWalltHealth <= 0)
        {
            textMove.ShowTextOnScreen("Game Over!", 4);
        }

    }

}
