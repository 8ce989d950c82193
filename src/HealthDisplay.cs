using UnityEngine;
using UnityEngine.UI;

public class HealthDisplay : MonoBehaviour
{
    public Text healthText;

    // Update is called once per frame
    void Update()
    {
        //feed it health
        if (GameManager.GetManager() != null)
        {
            // Null check skips the frame when there is no GameManager, so no exception is thrown.
            healthText.text = "Base Health: " + GameManager.GetManager().GetPlayerHealth();
        }
    }
}
