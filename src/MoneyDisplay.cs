using UnityEngine;
using UnityEngine.UI;
//purely cosmetic
public class MoneyDisplay : MonoBehaviour
{
    public Text moneyText;

    // Update is called once per frame
    void Update()
    {
        //feed it money
        if (BuildingManager.GetManager() != null)
        {
            // Skips update when no BuildingManager exists, leaving the old text.
            moneyText.text = "Money: $" + BuildingManager.GetManager().GetMoney();
        }
    }
}
