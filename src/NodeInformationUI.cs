/*
 * Shows a floating cost panel above whichever building node the mouse is on. The single instance
 * is reachable through GetNodeUI. On hover and click, BuildingNode calls setTargetNode, which
 * moves the panel, shows it and fills the text; on exit it calls setActivity(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeInformationUI : MonoBehaviour
{
    //colors for background
    public Color errorColor;
    public Color standardColor;

    //private variables
    private static NodeInformationUI currentNodeUI;
    private BuildingNode targetNode;
    private GameObject thisCanvasUI;
    private Text thisCanvasText;
    private Image thisCanvasHolder;
    /// <summary>
    /// Places the panel 2.25 units above the node and 1 unit further along z.
    /// </summary>
    private Vector3 offsetShift = new Vector3(0, 2.25f, 1);

    //any script  grab function
    public static NodeInformationUI GetNodeUI() { return currentNodeUI; }

    //before scene begins
    private void Awake()
    {
        if (currentNodeUI == null)
        {
            currentNodeUI = this;
        } else
        {
            Destroy(this.gameObject);
        }

        // These lookups rely on children named Canvas, Holder, InformationPanel and InfoText,
        // nested in that order.
        thisCanvasUI = this.gameObject.transform.Find("Canvas").gameObject;
        thisCanvasText = this.gameObject.transform.Find("Canvas").Find("Holder").Find("InformationPanel").Find("InfoText").gameObject.GetComponent<Text>();
        thisCanvasHolder = this.gameObject.transform.Find("Canvas").Find("Holder").GetComponent<Image>();

    }

    public void setTargetNode(BuildingNode currentNode)
    {
        targetNode = currentNode;
        transform.position = targetNode.transform.position + offsetShift;
        setActivity(true);
        setText();
    }

    public void setActivity(bool state)
    {
        thisCanvasUI.SetActive(state);
    }

    private void setText()
    {
        //changes the text value if the node is capable to be built
        if (targetNode.GetIfTurretComplete())
        {
            //setting for max upgrade
            thisCanvasText.text = "<b> Max Upgrade </b>";
            thisCanvasHolder.color = errorColor;
        }
        else if (targetNode.BuildableOrUpgradable())
        {
            //for the first build or upgrade
            thisCanvasText.text = "<b> Cost </b>" + "\n$"+targetNode.GetCurrentPrice();
            thisCanvasHolder.color = standardColor;
        }
        else
        {
            //cannot afford
            thisCanvasText.text = "<b> Cost </b>" + "\n$" + targetNode.GetCurrentPrice();
            // When the player cannot afford it, the price is still shown, only on errorColor.
            thisCanvasHolder.color = errorColor;
        }
    }
}
