/*
 * Runs one race scene. It applies saved audio and control settings, activates the chosen level,
 * spawns the player and AI cars at that level's spawn points and registers them with the rank
 * manager. A timed countdown then releases all cars, and the class also handles the pause,
 * control, game-over and restart menus. Start must allocate instancedCarNumbers before
 * InstantiateCars uses it; CountDown is started earlier but waits 1.5 seconds before touching
 * anything, so the cars exist by then. Finished cars report names through StoreName, and GameOver
 * turns the count of those reports into prize money.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityStandardAssets.Utility;





public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake so other components can reach this instance through the class.
    /// </summary>
    public static GameManager GMInstance;

    public RCC_UIController Gas;
    public RCC_UIController Brake;
    public RCC_UIController Left;
    public RCC_UIController Right;

    public GameObject PauseMenu;
    public GameObject LoadingScreen;
    public GameObject ControlMenu;
    public GameObject GameOverMenu;

    public GameObject pauseButton;
    public GameObject controlButton;




    public int currentMoney;
    public int WonMoney;

    public GameObject CurrentPlayer;
    /// <summary>
    /// Created by InstantiateCars with MaxAICar entries.
    /// </summary>
    public GameObject[] Aicars;



    public GameObject WrongWayIndicator;

    public Image[] countDownImage;
    public Sprite[] countDownSymbol;



    public GameObject WaterSplash;


    public int MaxAICar;
    public Text RankText;



    public Text[] NameText;
    /// <summary>
    /// Number of finish names stored so far; it selects the prize in GameOver.
    /// </summary>
    public int Counter = 0;

    public string[] AICarName;

    public Material[] SkyBox;

    public AudioSource BG;
  public AudioSource SFX;


    public GameObject RankHeader;




    void Awake()
    {
        GMInstance = this;


        // Music plays only when the saved "music" value is 1; any other value, including a missing
        // key, mutes it.
        if (PlayerPrefs.GetInt("music") == 1)
        {
            BG.mute = false;
        }

        else BG.mute = true;



        if (PlayerPrefs.GetInt("sfx") == 1)
        {
            SFX.mute = false;
        }

        else SFX.mute = true;



        // The int overload of Random.Range excludes the upper bound, so any skybox index can be
        // chosen.
        RenderSettings.skybox = SkyBox[Random.Range(0,SkyBox.Length)];


        Screen.sleepTimeout = SleepTimeout.NeverSleep;



        // Handheld devices get the mobile controller; everything else gets keyboard input.
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {

            RCC_Settings.Instance.toolbarSelectedIndex = 1;

            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;

        }
        else

            {

            RCC_Settings.Instance.toolbarSelectedIndex = 0;

            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;

        }





        RCC_MobileButtons.RMBInstance.ChangeButton();







    }





    /// <summary>
    /// Four 1.5 second waits, 6 seconds in total, update the three images before they are hidden
    /// and the race starts.
    /// </summary>
    IEnumerator CountDown()
    {



        yield return new WaitForSeconds(1.5f);

        countDownImage[0].sprite = countDownSymbol[0];




        yield return new WaitForSeconds(1.5f);


        countDownImage[2].sprite = countDownSymbol[1];



        yield return new WaitForSeconds(1.5f);

        countDownImage[1].sprite = countDownSymbol[2];





        yield return new WaitForSeconds(1.5f);



        // After the last wait the countdown images are hidden and the driving controls and menu
        // buttons return.
        countDownImage[1].enabled = false;
        countDownImage[0].enabled = false;
        countDownImage[2].enabled = false;

        RCC_MobileButtons.RMBInstance.ChangeButton();
        pauseButton.SetActive(true);
        controlButton.SetActive(true);







        // Setting Starts lets each car's LateUpdate begin tracking, and the AI controllers,
        // disabled at spawn, start driving.
        CurrentPlayer.GetComponent<CarsProperty>().Starts = true;

        for (int i = 0; i < Aicars.Length; i++)
        {
          
            Aicars[i].GetComponent<RCC_AICarController>().enabled = true;
            Aicars[i].GetComponent<CarsProperty>().Starts = true;



        }

        StartCoroutine(ClearLog());

    }

    /// <summary>
    /// Clears the developer console, then restarts itself every 10 seconds for the rest of the
    /// scene.
    /// </summary>
    IEnumerator ClearLog()
    {

        Debug.ClearDeveloperConsole();
        yield return new WaitForSeconds(10);
        StartCoroutine(ClearLog());



    }






    /// <summary>
    /// Builds the race grid: the player takes spawn point MaxAICar and rank slot MaxAICar, and AI
    /// car i takes spawn point i and rank slot i, so the level needs MaxAICar + 1 spawn points.
    /// </summary>
    void InstantiateCars()
    {



       
        Aicars = new GameObject[MaxAICar];
        RankManager.RMInstance.rankedCars = new GameObject[MaxAICar + 1];

    
        RankManager.RMInstance.currentWaypoints = new int[MaxAICar];

        CurrentPlayer = GameObject.Instantiate(
            CarManager.Instance.CarPropertys[PlayerPrefs.GetInt("Car")].Car,
            LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].CarInstaPoint[MaxAICar].transform.position,
                                   LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].CarInstaPoint[MaxAICar].transform.rotation);




        // Slot 0 holds the player's car number so the AI picks can avoid it.
        instancedCarNumbers[0] = CarManager.Instance.CarPropertys[PlayerPrefs.GetInt("Car")].CarNumber;
            
        
        Camera.main.GetComponent<SmoothFollow>().target = CurrentPlayer.transform;
        RCC_MobileButtons.RMBInstance.carControllers = CurrentPlayer.GetComponent<RCC_CarControllerV3>();

        RankManager.RMInstance.rankedCars[MaxAICar] = CurrentPlayer;
        CurrentPlayer.name = "Player";
        CurrentPlayer.GetComponent<CarsProperty>().AICar = false;
        CurrentPlayer.GetComponent<CarsProperty>().CarIndex = MaxAICar;

        CurrentPlayer.GetComponent<CarsProperty>().CarName = CurrentPlayer.name;
        CurrentPlayer.GetComponent<CarsProperty>().waypointContainer = LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].WrongWayPath;
        // GetWaypoints runs now, before the car's Start, so the waypoint list exists once tracking
        // starts.
        CurrentPlayer.GetComponent<CarsProperty>().GetWaypoints();



        for (int i = 0; i < MaxAICar; i++)
        {
            // The coroutine body runs up to its first yield inside this call, so aiCarIndex is
            // already chosen when the next line uses it.
            StartCoroutine(random(i + 1));
            




            Aicars[i] = GameObject.Instantiate(CarManager.Instance.AICarProperty[aiCarIndex].Car, LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].CarInstaPoint[i].transform.position,
                                    LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].CarInstaPoint[i].transform.rotation);


            RankManager.RMInstance.rankedCars[i] = Aicars[i];

            Aicars[i].name = CarManager.Instance.AICarProperty[aiCarIndex].CarName;
            Aicars[i].GetComponent<CarsProperty>().AICar = true;
            Aicars[i].GetComponent<CarsProperty>().CarIndex = i;
            Aicars[i].GetComponent<CarsProperty>().CarName = CarManager.Instance.AICarProperty[aiCarIndex].CarName;
            Aicars[i].GetComponent<CarsProperty>().waypointContainer = LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].WrongWayPath;
            Aicars[i].GetComponent<RCC_AICarController>().waypointsContainer = LevelManager.LMinstance.LevelDetail[PlayerPrefs.GetInt("Level")].LevelPath.GetComponent<RCC_AIWaypointsContainer>();
           
            // The AI stays idle until CountDown enables the controller.
            Aicars[i].GetComponent<RCC_AICarController>().enabled = false;
            Aicars[i].GetComponent<CarsProperty>().GetWaypoints();
            





        }



        // Called only after every car is in rankedCars.
        RankManager.RMInstance.Setup();






    }

    public int[] instancedCarNumbers;
    int aiCarIndex;

    public bool present = false;

    /// <summary>
    /// Picks a random AI car index and stores its car number in slot i, retrying while slots 0 to i
    /// - 1 already hold aiCarIndex + 1.
    /// </summary>
    IEnumerator random(int i)
    {

        present = false;

        aiCarIndex = Random.Range(0, CarManager.Instance.AICarProperty.Length);


        for (int j = 0; j < i; j++)
        {

            // Candidates are compared as index plus one against the stored car numbers; for
            // example, index 2 is rejected when an earlier slot holds 3.
            if (instancedCarNumbers[j] == aiCarIndex +1)
            {
                present = true;


                break;
            }



        }



        if (present)
        {
            // The retry also runs synchronously up to its own yield, so the caller still sees the
            // new aiCarIndex.
            StartCoroutine(random(i));
        }

        else
        {

            instancedCarNumbers[i] = CarManager.Instance.AICarProperty[aiCarIndex].CarNumber;
            present = false;

        }


        yield return new WaitForSeconds(0);





    }


    void Start()
    {

        // Must be allocated before InstantiateCars and the random picks write into it; it has one
        // slot for the player plus one per AI car.
        instancedCarNumbers = new int[MaxAICar + 1];


        // Driving buttons and menu buttons stay hidden until the countdown finishes.
        LevelManager.LMinstance.LevelSetup();
        Gas.gameObject.SetActive(false);
        Brake.gameObject.SetActive(false);
        Left.gameObject.SetActive(false);
        Right.gameObject.SetActive(false);
        pauseButton.SetActive(false);
        controlButton.SetActive(false);
        StartCoroutine(CountDown());
        currentMoney = PlayerPrefs.GetInt("Money");
        PauseMenu.SetActive(false);
        LoadingScreen.SetActive(false);
        ControlMenu.SetActive(false);
        GameOverMenu.SetActive(false);

        InstantiateCars();





    }

    /// <summary>
    /// Code 1 pauses by freezing time and showing the pause menu, 2 resumes, 3 reloads the current
    /// scene and 4 loads scene 0.
    /// </summary>
    public void PauseMenuControlling(int i)
    {

        switch (i)
        {
            case 1:

                Gas.GetComponent<Button>().enabled = false;
                Brake.GetComponent<Button>().enabled = false;
                Left.GetComponent<Button>().enabled = false;
                Right.GetComponent<Button>().enabled = false;
                PauseMenu.SetActive(true);
                pauseButton.SetActive(false);
                controlButton.SetActive(false);
                Time.timeScale = 0.0f;
                break;

            case 2:
                Gas.GetComponent<Button>().enabled = true;
                Brake.GetComponent<Button>().enabled = true;
                Left.GetComponent<Button>().enabled = true;
                Right.GetComponent<Button>().enabled = true;
                PauseMenu.SetActive(false);
                pauseButton.SetActive(true);
                controlButton.SetActive(true);
                Time.timeScale = 1.0f;
                break;

            case 3:
                // Time scale is restored before loading so the next scene does not start frozen.
                Time.timeScale = 1.0f;
                LoadingScreen.SetActive(true);
                AMenu.mInstance.showRateAd(3);
                Application.LoadLevelAsync(Application.loadedLevel);
                break;

            case 4:
                Time.timeScale = 1.0f;
                LoadingScreen.SetActive(true);
                AMenu.mInstance.showRateAd(3);
                Application.LoadLevelAsync(0);
                break;




        }


    }




    /// <summary>
    /// Code 1 opens the control menu with time frozen; codes 2, 3 and 4 close it, resume time and
    /// pass 1, 2 and 0 to the mobile buttons' ChangeController.
    /// </summary>
    public void ControlMenuControlling(int i)
    {


        switch (i)
        {

            case 1:
                Gas.GetComponent<Button>().enabled = false;
                Brake.GetComponent<Button>().enabled = false;
                Left.GetComponent<Button>().enabled = false;
                Right.GetComponent<Button>().enabled = false;
                ControlMenu.SetActive(true);
                pauseButton.SetActive(false);
                controlButton.SetActive(false);
                Time.timeScale = 0.0f;
                break;

            case 2:
                Gas.GetComponent<Button>().enabled = true;
                Brake.GetComponent<Button>().enabled = true;
                Left.GetComponent<Button>().enabled = true;
                Right.GetComponent<Button>().enabled = true;
                ControlMenu.SetActive(false);
                pauseButton.SetActive(true);
                controlButton.SetActive(true);
                Time.timeScale = 1.0f;
                RCC_MobileButtons.RMBInstance.ChangeController(1);
                break;

            case 3:
                Gas.GetComponent<Button>().enabled = true;
                Brake.GetComponent<Button>().enabled = true;
                Left.GetComponent<Button>().enabled = true;
                Right.GetComponent<Button>().enabled = true;
                ControlMenu.SetActive(false);
                pauseButton.SetActive(true);
                controlButton.SetActive(true);
                Time.timeScale = 1.0f;
                RCC_MobileButtons.RMBInstance.ChangeController(2);

                break;

            case 4:
                Gas.GetComponent<Button>().enabled = true;
                Brake.GetComponent<Button>().enabled = true;
                Left.GetComponent<Button>().enabled = true;
                Right.GetComponent<Button>().enabled = true;
                ControlMenu.SetActive(false);
                pauseButton.SetActive(true);
                controlButton.SetActive(true);
                Time.timeScale = 1.0f;
                RCC_MobileButtons.RMBInstance.ChangeController(0);

                break;






        }



    }




    /// <summary>
    /// The prize follows Counter, the number of names stored so far; the player's StoreName call
    /// comes just before this, so finishing second gives Counter 2 and adds 3500 to the saved
    /// money. A Counter outside 1 to 5 leaves WonMoney at its current value.
    /// </summary>
    public void GameOver(int rank)
    {
        AMenu.mInstance.showRateAd(2);
        RankHeader.SetActive(false);
        pauseButton.SetActive(false);
        controlButton.SetActive(false);
        Gas.gameObject.SetActive(false);
        Brake.gameObject.SetActive(false);
        Left.gameObject.SetActive(false);
        Right.gameObject.SetActive(false);
        GameOverMenu.SetActive(true);




        switch (Counter)
        {
            case 1:
                WonMoney = 5000;

                int UnlockValue = PlayerPrefs.GetInt("Unlock");



                // On a win, the saved unlock value is raised by one when it equals the current
                // level index plus one and is not 13; for example, level 2 with unlock value 3
                // saves 4.
                if (UnlockValue != 13)
                {

                    if ((PlayerPrefs.GetInt("Level") + 1) == UnlockValue)
                    {
                        UnlockValue++;
                        PlayerPrefs.SetInt("Unlock", UnlockValue);
                    }
                }

                break;

            case 2:

                WonMoney = 3500;

                break;

            case 3:
                WonMoney = 1500;

                break;


            case 4:
                WonMoney = 500;

                break;

            case 5:
                WonMoney = 100;

                break;
        }

        currentMoney = currentMoney + WonMoney;
        PlayerPrefs.SetInt("Money", currentMoney);
    }

    /// <summary>
    /// Code 1 restarts the current scene; code 2 saves the money again and loads scene 0.
    /// </summary>
    public void GameOverButton(int i)
    {


        switch (i)
        {

            case 1:
                LoadingScreen.SetActive(true);
                AMenu.mInstance.showRateAd(3);
                Application.LoadLevelAsync(Application.loadedLevel);
                break;


            case 2:
                PlayerPrefs.SetInt("Money", currentMoney);
                LoadingScreen.SetActive(true);
                AMenu.mInstance.showRateAd(3);
                Application.LoadLevelAsync(0);
                break;




        }

    }

    /// <summary>
    /// Names fill NameText in finishing order; once every slot is used, further names are ignored.
    /// </summary>
    public void StoreName(string name)
    {

        if (Counter != NameText.Length)
        {
            NameText[Counter].text = name;
            Counter++;

        }




    }

    public void RankSetter(int i)
    {


        if (RankText)
        {
            // Shows the rank out of all cars; with 5 AI cars, rank 2 reads "2/6".
            RankText.text = i + "/" + (MaxAICar+1);

        }
    }


}
