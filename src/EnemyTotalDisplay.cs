/*
 * Shows the remaining enemy count from GameManager each frame, and skips frames when no manager
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyTotalDisplay : MonoBehaviour
{

    public Text enemyText;

    void Update()
    {
        if (GameManager.GetManager() != null)
        {
            enemyText.text = "Enemies Remaining: " + GameManager.GetManager().GetEnemiesCount();
        }
    }
}
