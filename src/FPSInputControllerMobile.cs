using UnityEngine;
using UnityEngine.UI;

public class FPSInputControllerMobile : MonoBehaviour
{
    private GunHanddle gunHanddle;
    private FPSController FPSmotor;
    public Text zoomValueTxt;
    public Transform left;
    public Transform right;
    public Transform[] randomPoints;
    public DoorAnims doorAnims;
    Vector3 tempLeft;
    Vector3 tempRight;
    bool isLeft;
    bool isRight;
    public GameObject zoomSliderObj;
    bool shootUp;
    public float defaultFOV = 60f;
    private bool Once;
    public bool isDoingZoom;
    public Slider ZoomerSlider;
    float zoomValueCurrent;
    bool isZooming;
    public GameObject SwitchButton;
    void Start()
    {
        // Runs in Start because Awake must first fetch gunHanddle.
        viewButton();
    }

    void viewButton()
    {
        if (PlayerPrefs.GetString("Sniper_CurrentGunName") == "M 107" || PlayerPrefs.GetString("Sniper_CurrentGunName") == "MK 11" || PlayerPrefs.GetString("Sniper_CurrentGunName") == "M4A 1")
        {
            // With only one sniper owned this branch leaves the button as it was.
            if (gunHanddle.Sniper.Count > 1)
            {
                //enable the switch button
                SwitchButton.SetActive(true);
            }
        }
        else if (gunHanddle.Assault.Count > 1)
        {
            //enable the switch button
            SwitchButton.SetActive(true);
        }
        else
        {
            //disable the switch button
            SwitchButton.SetActive(false);
        }
    }

    void Awake()
    {
        //get the required components
        FPSmotor = GetComponent<FPSController>();
        gunHanddle = GetComponent<GunHanddle>();
        int doorIndex = Random.Range(0, randomPoints.Length);
    }

    public void goToLeft(bool l)
    {
        isLeft = l;
    }
    public void goToRight(bool r)
    {
        isRight = r;
    }
    void Update()
    {
        // Fires every frame while the button is held and the game is not over; the F key fires
        // regardless of GamePlayController.isOver.
        if ((shootUp && !GamePlayController.isOver )||Input.GetKey(KeyCode.F))
        {
            shoot();
        }
    }

    //fire the shots for asssult rifles
    public void shoot()
    {
        gunHanddle.Shoot();
        if (!Animal.Alert)
        {
            Animal.Alert = true;
        }
    }

    //call when fire bullets
    public void assualtShooting(bool s)
    {
        //turn to true when start firing
        shootUp = s;
        // Once is shared with AlertEnemies, so whichever runs first alerts the train enemies and
        // opens the doors, and neither does it again.
        if (!Once)
        {
            Once = true;
            
            TrainEnemyBehaviour[] trainEnemies = GameObject.FindObjectsOfType<TrainEnemyBehaviour>();
            if (trainEnemies.Length > 0)
            {
                for (int i = 0; i < trainEnemies.Length; i++)
                {
                    trainEnemies[i].AlertEnim();
                }
            }
            doorAnims.OpenAllDoors();
        }
    }

    //call when zoom button is pressed
    public void zoomToggle()
    {
        gunHanddle.Zoom();
        // Read after Zoom() so it reflects the toggled state.
        isDoingZoom = gunHanddle.CurrentGun.Zooming;
        // These rifle names change the gun state instead of using the slider, so the slider stays
        // hidden.
        if (PlayerPrefs.GetString("Rifle_CurrentGunName") == "M 16" || PlayerPrefs.GetString("Rifle_CurrentGunName") == "AK 47" || PlayerPrefs.GetString("Rifle_CurrentGunName") == "HK MP5")
        {
            
            gunHanddle.CurrentGun.ChangeState();
            zoomSliderObj.SetActive(false);

        }
        else
        {
            zoomSliderObj.SetActive(gunHanddle.CurrentGun.Zooming);
        }

        // The switch button shows only while not zoomed; zooming in always hides it.
        if (gunHanddle.Sniper.Count > 1 && !isDoingZoom)
        {
            //enable the switch button
            SwitchButton.SetActive(true);
            viewButton();
        }else if (gunHanddle.Assault.Count > 1 && !isDoingZoom)
        {
            //enable the switch button
            SwitchButton.SetActive(true);
            viewButton();
        }
        else
        {
            //disable the switch button
            SwitchButton.SetActive(false);
        }
    }

    // this is used for changing the zoom using slider only for sniper rifles
    //not used for assault rifles
    public void zooming(float value)
    {
        // Slider value maps to field of view, e.g. 1 gives 30 and 2.5 gives 15.
        zoomValueCurrent = 40f - (value * 10f);
        // Shows one decimal, e.g. 2.5 becomes "2.5x".
        zoomValueTxt.text = value.ToString("0.0") + "x";
    }

    public void zoominPress(bool z)
    {
        isZooming = z;
    }

    //call when change weapons
    public void weaponChange()
    {
        //switch to next weapon
        gunHanddle.SwitchGun();
    }
    //when the player hits the doors and the doors open the enemies will get alert
    //To do this we find all the enemies in the scene and alert them.
    public void AlertEnemies()
    {
        if (!Once)
        {
            Once = true;

            TrainEnemyBehaviour[] trainEnemies = GameObject.FindObjectsOfType<TrainEnemyBehaviour>();
            if (trainEnemies.Length > 0)
            {
                for (int i = 0; i < trainEnemies.Length; i++)
                {
                    trainEnemies[i].AlertEnim();
                }
            }
            doorAnims.OpenAllDoors();
        }
    }

}
