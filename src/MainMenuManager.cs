/*
 * Drives the main menu of a car game: it seeds saved progress on first launch, restores it, and
 * switches between the main, level, car, settings and loading panels from button callbacks that
 * pass an integer code. PlayerPrefs holds the shared state under the keys "Money", "Unlock",
 * "Car", "Level", "music", "sfx" and "purchasedCar". Start restores money, unlocked levels, the
 * chosen car and the audio toggles. LevelButton writes the chosen level, car, money and purchases
 * back before loading scene index 1. When Testing is true, locked cars and levels can still be
 * used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{

	/// <summary>
	/// Set in Awake, so other scripts can reach the menu after this object wakes.
	/// </summary>
	public static MainMenuManager MMInstance;
	
	public GameObject[] MenuCars;
	public GameObject[] PrefabCars;
	/// <summary>
	/// One entry per car in MenuCars, where 1 means owned and 0 means locked.
	/// </summary>
	public int[] PurchasedCar;
	public int currentcar;
	public Text MoneyText;
	public int Money;
	
	public GameObject SettingMenu;
	public GameObject LevelMenu;
	public GameObject CarMenu;
	public GameObject GarageMenu;
	public GameObject MainMenu;
	public GameObject LoadingMenu;
	
	public GameObject ErrorDialog;
	public Text ErrorMessage;

	public Toggle Music;
	public Toggle SFX;
	public AudioSource MusicAS;
	public AudioSource SFXAS;

	public GameObject CarLockImage;

	public GameObject PurchaseButton;
	public int[] carPrice;
	public Text CarPrice;
	
	public GameObject[] LevelLock;
	public int UnlockedLevel;

	public GameObject TouchPadObject;

	public bool Testing;
	
	void Awake()
	{
		MMInstance = this;
		// Keeps the screen from dimming or sleeping while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

	void Start()
	{
		// The instance is created before its mInstance is used on the next line.
		AMenu.CreateInstance();// init
		AMenu.mInstance.showCoinIcon();
		StartUpSetting();
	}

	/// <summary>
	/// Runs once from Start and must come before any button callback, because it fills
	/// PurchasedCar, currentcar, Money and UnlockedLevel.
	/// </summary>
	public void StartUpSetting(){
		
		// An unset key reads as 0, so this block runs only until "FirstLaunch" is saved as 1. It
		// gives only car 0, 2000 money, one unlocked level and audio on.
		if(PlayerPrefs.GetInt("FirstLaunch") == 0){
			PurchasedCar = new int[MenuCars.Length];
			
			for(int i =0 ; i < MenuCars.Length ; i++){
				PurchasedCar[i] = 0;
			}
			PurchasedCar[0] = 1;
			PlayerPrefsX.SetIntArray("purchasedCar",PurchasedCar);
			
			currentcar = 0;
			Money = 2000;
			PlayerPrefs.SetInt("Money",Money);
			
			UnlockedLevel = 1;
			PlayerPrefs.SetInt("Unlock",UnlockedLevel);
			
			PlayerPrefs.SetInt("music",1);
			PlayerPrefs.SetInt("sfx",1);
			
			PlayerPrefs.SetInt("FirstLaunch",1);
		}

		
		//Car Unlock Lock
		CarLockImage.SetActive (false);
		
		//if music and sfx is off
		if(PlayerPrefs.GetInt("music") == 0){
			Music.isOn=false;
			MusicAS.mute = true;
		}else{
			Music.isOn=true;
			MusicAS.mute = false;
		}
		
		if(PlayerPrefs.GetInt("sfx") == 0){
			SFX.isOn=false;
			SFXAS.mute = true;
		}else{
			SFX.isOn=true;
			SFXAS.mute = false;
		}
		
		//Initialize Menu
		CarMenu.SetActive (false);
		SettingMenu.SetActive(false);
		MainMenu.SetActive (true);		
		LevelMenu.SetActive (false);
		LoadingMenu.SetActive (false);
		ErrorDialog.SetActive (false);
		//levels
		UnlockedLevel = PlayerPrefs.GetInt("Unlock");
		for(int i = 0; i < LevelLock.Length; i++) {
			LevelLock[i].SetActive(true);
		}
		for(int i = 0; i < UnlockedLevel;i++) {
			LevelLock[i].SetActive(false);
		}
		
		//Choose Car
		currentcar = PlayerPrefs.GetInt("Car");
		for(int i = 0; i < MenuCars.Length; i++){
			MenuCars[i].SetActive(false);
		}
		MenuCars[currentcar].SetActive(true);
		PurchasedCar = new int[MenuCars.Length];
		PurchasedCar = PlayerPrefsX.GetIntArray("purchasedCar");
		
		//Money
		Money = PlayerPrefs.GetInt("Money");
		MoneyText.text = Money.ToString();
	}
	
	/// <summary>
	/// Codes 1 to 4 open the level, garage, car and settings panels. Code 4 leaves the main menu
	/// visible under the settings panel, and any other code does nothing.
	/// </summary>
	public void MainMenuButton(int i)
	{
		switch(i)
		{
			case 1 : 
				TouchPadObject.SetActive(false);
				LevelMenu.SetActive (true);
				MainMenu.SetActive (false);
				break;
			case 2: 
				AMenu.mInstance.showRateAd(3);
				MainMenu.SetActive (false);
				GarageMenu.SetActive (true);
				break;
			case 3: 
				MainMenu.SetActive (false);
				CarMenu.SetActive (true);
				break;
			case 4: 
				SettingMenu.SetActive(true);
				break;
		}
	}
	
	/// <summary>
	/// Code 2 or 3 applies a toggle at once, but only code 1, which closes the panel, saves both
	/// toggles to PlayerPrefs.
	/// </summary>
	public void SettingMenuButton(int i){
		switch(i){
			case 1: 
				SettingMenu.SetActive (false);
				if(Music.isOn){
					PlayerPrefs.SetInt("music",1);
				}else{
					PlayerPrefs.SetInt("music",0);
				}
				if(SFX.isOn){
					PlayerPrefs.SetInt("sfx",1);
				}else{
					PlayerPrefs.SetInt("sfx",0);
				}
				break;
			case 2:
				if(Music.isOn){
					MusicAS.mute = false;
				}else{
					MusicAS.mute = true;
				}
				break;
			case 3:
				if(SFX.isOn){
					SFXAS.mute = false;
				}else{
					SFXAS.mute = true;
				}
				break;
		}
	}
	
	/// <summary>
	/// CarLockImage being active is how the other branches tell whether the shown car is locked, so
	/// cases 1 and 2 must refresh it after every move.
	/// </summary>
	public void CarsMenu(int i){
		switch(i){
			// Next wraps around. With 4 cars, car 3 goes to car 0, and any other car goes to the
			// one after it.
			case 1:
				if(currentcar == (MenuCars.Length -1))
				{
					MenuCars[currentcar].SetActive(false);
					currentcar = 0;
					MenuCars[currentcar].SetActive(true);
					CarPrice.text = "$" + carPrice[currentcar].ToString();
					if(PurchasedCar[currentcar]==0){
						CarLockImage.SetActive (true);
						PurchaseButton.SetActive(true);
					}
					else{
						CarLockImage.SetActive (false);
						PurchaseButton.SetActive(false);
					}
				}
				else
				{
					MenuCars[currentcar].SetActive(false);
					currentcar = currentcar + 1;
					MenuCars[currentcar].SetActive(true);
					CarPrice.text = "$" + carPrice[currentcar].ToString();
					if(PurchasedCar[currentcar] == 0)
					{
						CarLockImage.SetActive (true);
						PurchaseButton.SetActive(true);
						
					}
					else{
						CarLockImage.SetActive (false);
						PurchaseButton.SetActive(false);
					}
				}
				break;	
			// Previous wraps the other way. With 4 cars, car 0 goes to car 3.
			case 2:
				if(currentcar == 0)
				{
					MenuCars[currentcar].SetActive(false);
					currentcar = (MenuCars.Length-1);
					MenuCars[currentcar].SetActive(true);
					CarPrice.text = "$" + carPrice[currentcar].ToString();
					if(PurchasedCar[currentcar] == 0)
					{
						CarLockImage.SetActive (true);
						PurchaseButton.SetActive(true);
					}
					else
					{
						PurchaseButton.SetActive(false);
						CarLockImage.SetActive (false);
					}
				}
				else
				{
					MenuCars[currentcar].SetActive(false);
					currentcar = currentcar - 1;
					MenuCars[currentcar].SetActive(true);
					CarPrice.text = "$" + carPrice[currentcar].ToString();
					if(PurchasedCar[currentcar] == 0) 
					{ 
						CarLockImage.SetActive (true); 
						PurchaseButton.SetActive(true);
						
					} 
					else
					{
						PurchaseButton.SetActive(false);
						CarLockImage.SetActive (false);
					}
				}
				break;	
			// Back shows an error while the shown car is locked, unless Testing is set.
			case 3: //Back
				if(CarLockImage.activeSelf)
				{
					if(!Testing)
					{
						ErrorMessage.text ="请选择已解锁的车..!!";
						ErrorDialog.SetActive (true);
					}
					else{
						CarMenu.SetActive (false);
						MainMenu.SetActive(true);
					}
				} 
				else{
					CarMenu.SetActive (false);
					MainMenu.SetActive(true);
				}
				break;
			// The check is strictly greater, so with 2000 money a car that costs 2000 cannot be
			// bought. The purchase is saved here, but Money is saved to PlayerPrefs only in
			// LevelButton.
			case 4: //Purchase
				if(Money > carPrice[currentcar]){
					CarLockImage.SetActive (false);
					Money = Money - carPrice[currentcar];
					MoneyText.text = Money.ToString();
					PurchasedCar[currentcar] = 1; 
					PlayerPrefsX.SetIntArray("purchasedCar",PurchasedCar);
				}else{
					ErrorMessage.text ="没有足够的钱..!!";
					ErrorDialog.SetActive (true);
				}
				break;
			// Select goes to the level panel only when the shown car is owned, or when Testing is
			// set.
			case 5: //Select
				if(CarLockImage.activeSelf){
					if(!Testing){
						ErrorMessage.text ="请选择已解锁的车..!!";
						ErrorDialog.SetActive (true);
					}else{
						TouchPadObject.SetActive(false);
						CarMenu.SetActive (false);
						LevelMenu.SetActive (true);
					}
				}else{
					CarMenu.SetActive (false);
					LevelMenu.SetActive (true);
				}
				break;
			}	
	}
	
	/// <summary>
	/// i indexes LevelLock and is saved as "Level". A level counts as unlocked when its lock object
	/// is inactive.
	/// </summary>
	public void LevelButton(int i){

		if(!LevelLock[i].activeSelf){

			LoadingMenu.SetActive (true);
			LevelMenu.SetActive (false);
			// Saved before the scene loads, because this menu object does not carry the values
			// into scene 1.
			PlayerPrefs.SetInt("Level",i);
			PlayerPrefs.SetInt("Car",currentcar);
			PlayerPrefs.SetInt("Money",Money);
			PlayerPrefsX.SetIntArray("purchasedCar",PurchasedCar);
			
			AMenu.mInstance.showRateAd(3);
			AMenu.mInstance.hideCoinIcon();
			Application.LoadLevelAsync(1);

		}else{
			if(!Testing){
				ErrorMessage.text ="请选择已解锁的关卡..!!";
				ErrorDialog.SetActive (true);
			
			}else{
				LoadingMenu.SetActive (true);
				LevelMenu.SetActive (false);
				PlayerPrefs.SetInt("Level",i);
				PlayerPrefs.SetInt("Car",currentcar);
				PlayerPrefs.SetInt("Money",Money);
				PlayerPrefsX.SetIntArray("purchasedCar",PurchasedCar);
				AMenu.mInstance.showRateAd(3);
				Application.LoadLevelAsync(1);
			}
		}
	
	}
	/// <summary>
	/// Turns TouchPadObject back on with its image alpha set to 0, so it is active but not visible.
	/// </summary>
	public void LevelBackButton()
	{
		LevelMenu.SetActive (false);
		MainMenu.SetActive(true);

		
		
		TouchPadObject.SetActive(true);
		
		Color imageC = TouchPadObject.GetComponent<Image>().color;//foe changing alpha
		imageC.a = 0;
		TouchPadObject.GetComponent<Image>().color = imageC;
	}
	
	/// <summary>
	/// Closes whatever panel the button passes in, such as ErrorDialog.
	/// </summary>
	public void OkBtn(GameObject other)
	{
		other.SetActive (false);
	}
	

}
