/*
 * Lets the player build and then upgrade one turret on a clickable tile. A click runs
 * TryToBuildTurret, then refreshes the shared NodeInformationUI panel and the tile color, so the
 * panel already shows the new price. The first build charges startingPrice and raises the price by
 * priceIncrease. The upgrade charges that raised price, replaces the turret with the second prefab
 * and sets turretComplete, after which clicks do nothing. Money is read from and paid to
 * BuildingManager.
 */
using UnityEngine;

public class BuildingNode : MonoBehaviour
{
    //tweakable colors
    [Header("Hovering Colors")]
    public Color mouseHoverColor;
    public Color mouseUnselectedColor;
    public Color mouseTurretFirstColor;
    public Color mouseTurretCompleteColor;
    public Color errorColor;

    //tweakable variables for build system
    public Vector3 offset;
    [Header("Tower Building Setup")]
    public int startingPrice;
    public int priceIncrease;
    private int currentPrice;
    public string typeOfTurret;

    //visual effects
    public GameObject buildEffect;

    //build vars
    private Renderer thisRenderer;
    private GameObject currentTurret;
    private bool turretComplete;
    private AudioSource source;

    //start of program
    void Start()
    {
        thisRenderer = GetComponent<Renderer>();
        // The tile's starting material color overwrites the inspector value, so leaving an empty
        // tile restores the color it began with. Reading material gives this renderer its own
        // material copy, so color changes affect only this tile.
        mouseUnselectedColor = thisRenderer.material.color;
        currentPrice = startingPrice;
        source = GetComponent<AudioSource>();
    }

    //when player clicks on a cube
    private void OnMouseDown()
    {
        TryToBuildTurret();
        CommunicateWithInformationUI();
        UpdateNodeVisualOnEnter();
    }

    private void TryToBuildTurret()
    {
        if (currentTurret == null)
        {
            //build turret
            if(BuildableOrUpgradable())
            {
                //BUILD STUFF
                GameObject objectBuild = BuildingManager.GetManager().GetTurretToBuild(typeOfTurret, false); //gets blocky turret
                currentTurret = Instantiate(objectBuild, transform.position + offset, transform.rotation);
                ReduceMoney(currentPrice);
                // Only the first build raises the price: with startingPrice 100 and priceIncrease
                // 50, the build costs 100 and the upgrade 150.
                currentPrice += priceIncrease;

                //cosmetic
                buildEffects();

            } else
            {
                //cannot build
                SetRenderColor(errorColor);
            }
            
        } else
        {
            // Once turretComplete is set, a click neither charges nor rebuilds.
            if (!turretComplete)
            {
                //upgrade turret
                if(BuildableOrUpgradable())
                {
                    //UPDATE TURRET
                    ReduceMoney(currentPrice);
                    // The old turret is removed before the upgraded prefab is placed at the same
                    // offset position.
                    Destroy(currentTurret);

                    GameObject objectBuild = BuildingManager.GetManager().GetTurretToBuild(typeOfTurret, true); //gets standard turret
                    currentTurret = Instantiate(objectBuild, transform.position + offset, transform.rotation);
                    turretComplete = true;

                    //cosmetic
                    buildEffects();

                } else
                {
                    //cannot rebuild
                    SetRenderColor(errorColor);
                }
            }
        }
    }

    private void buildEffects()
    {
        // Both the effect prefab and an AudioSource are needed; if either is missing, both the
        // sound and the effect are skipped. The effect instance is removed after 3 seconds.
        if (buildEffect != null && source != null)
        {
            GameObject effectInstance = Instantiate(buildEffect, transform.position, buildEffect.transform.rotation);
            Destroy(effectInstance, 3);
            source.Play();
        }
    }

    private void CommunicateWithInformationUI()
    {
        if (NodeInformationUI.GetNodeUI() != null)
        {
            NodeInformationUI.GetNodeUI().setTargetNode(this);
        }
    }

    //hover action for cube
    void OnMouseEnter()
    {
        CommunicateWithInformationUI();
        UpdateNodeVisualOnEnter();
    }

    private void UpdateNodeVisualOnEnter()
    {
        //can you afford building or upgrading
        if (!BuildableOrUpgradable())
        {
            SetRenderColor(errorColor);
        }
        else if (turretComplete)
        {
            SetRenderColor(errorColor);
        }
        else
        {
            SetRenderColor(mouseHoverColor);
        }
    }

    public bool BuildableOrUpgradable()
    {
        // Checks affordability only; callers test turretComplete themselves.
        if (BuildingManager.GetManager().GetMoney() >= currentPrice)
        {
            return true;
        }
        return false;
    }

    //exit hover action for cube
    private void OnMouseExit()
    {
        if (NodeInformationUI.GetNodeUI() != null)
        {
            NodeInformationUI.GetNodeUI().setActivity(false);
        }
        

        //appearance code, restore default color
        if (turretComplete)
        {
            SetRenderColor(mouseTurretCompleteColor);
        }
        else if (currentTurret != null)
        {
            SetRenderColor(mouseTurretFirstColor);
        }
        else
        {
            SetRenderColor(mouseUnselectedColor);
        }
    }

    private void SetRenderColor(Color givenColor)
    {
        thisRenderer.material.color = givenColor;
    }

    private void ReduceMoney(int amount)
    {
        BuildingManager.GetManager().addMoney(-amount);
    }

    public int GetCurrentPrice()
    {
        return currentPrice;
    }

    public bool GetIfTurretComplete()
    {
        return turretComplete;
    }

}
