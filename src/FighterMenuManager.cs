/*
 * Runs the fight menu. It builds a selection button and two hidden model copies for each
 * configured character, and lets the player browse, buy and upgrade fighters, customize their
 * parts, set an enemy level and buy or pick a location. It then writes these choices into the
 * shared GlobalInfo and loads the fight scene. Progress lives in PlayerPrefs: Awake creates all
 * models before Load reads saved state, and each purchase or selection calls Save, which also
 * rewrites the chosen fighter's fight damage and life. UpdateUI redraws every label, bar and
 * button state each frame from these fields, so the buy and select methods only change state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FighterMenuManager : MonoBehaviour
{

    /// <summary>
    /// Cached by Instance; SelectFighterButton reaches this object through it.
    /// </summary>
    private static FighterMenuManager _instance;

    public GlobalInfo Ufe_Config;

    /// <summary>
    /// Player currency, loaded from and saved to the "money" PlayerPrefs key, spent by each buy
    /// branch and shown by UpdateUI.
    /// </summary>
    public int money;
    public Text moneyText;

    /// <summary>
    /// When true, UpdateUI shows the customize button and refreshes the customize slots every
    /// frame.
    /// </summary>
    public bool haveCustomize;

    public Transform cam;
    public Transform[] camPos;
    /// <summary>
    /// Index into camPos that Update eases the camera toward; 0 until ChangeCamPos sets it.
    /// </summary>
    int camPosId;


    [Header ("==== Player")]
    public int idModel;
    /// <summary>
    /// Fighter being previewed; UpdateUI, UpgradeStat and Save act on this index, and RefreshModel
    /// resets it to idModel.
    /// </summary>
    public int idModelSelected;
    public Text namePlayerSelect;
    public Text namePlayerFight;
    /// <summary>
    /// Filled in Awake with one player-side model per character, in the order of
    /// Ufe_Config.characters, so an index here is also a character index.
    /// </summary>
    public List<GameObject> persons;
    public Transform personPose;
    /// <summary>
    /// Cached FighterManager of each entry in persons, with the same indices.
    /// </summary>
    FighterManager[] fightersManager;
    /// <summary>
    /// Ownership flag per fighter, rebuilt in Awake with persons.Count entries and filled by Load.
    /// </summary>
    public bool[] personsBought;



    [Header("==== Enemy")]
    public Text nameEnemy;
    /// <summary>
    /// Enemy-side copies of every character, with the same indices as persons.
    /// </summary>
    public List<GameObject> personsEnemy;
    public Transform personPoseEnemy;
    /// <summary>
    /// Difficulty for the next fight, kept between 0 and 9 by ChangeEnemyLevel and shown as 1 to
    /// 10.
    /// </summary>
    public int enemyLevel;
    public Text enemyLevelText;
    

    [Header("==== UI")]
    public Text modelPrice;
    public Image healthBar;
    public Image healthMaxBar;
    public Image damageBar;
    public Image damageMaxBar;
    public Button buttonHealthUpgrade;
    public Button buttonDamageUpgrade;
    public Button buttonFighter;
    
    
    [Header ("==== Windows")]
    public GameObject statsPanel;
    public GameObject customizePanel;
    public GameObject fighterSettingWindow;
    public GameObject locationSelectWindow;
    public Transform content;
    public GameObject buttonSelectFighter;

    [Header("==== Customize")]
    public GameObject[] customizeModules;
    public GameObject lockedInfo;
    public Button[] buttonsCustomObject;
    public Text[] priceCustomObjectText;
    public GameObject buttonCastomize;
    

    [Header ("==== Location")]
    public Transform locBox;
    /// <summary>
    /// Committed location, saved under "idLocation"; idLocationSelected is the one being browsed.
    /// </summary>
    public int idLocation;
    public int idLocationSelected;
    public GameObject buttonNextLocation;
    public GameObject buttonPreviousLocation;
    public Button buttonLocation;
    public Text priceLocation;
    public Text locationsNameText;
    /// <summary>
    /// locationNames, locationPrice, locationBought and fogColor are all indexed by
    /// idLocationSelected, so each needs an entry for every location model.
    /// </summary>
    public string[] locationNames;
    /// <summary>
    /// Replaced in Start by one scene copy per stage after the first, so location i corresponds to
    /// Ufe_Config.stages[i + 1].
    /// </summary>
    public GameObject[] locationModels;
    public int[] locationPrice;
    public bool[] locationBought;
    public Color[] fogColor;

    Image iconMoneyHealth;
    Image iconMoneyDamage;

    public AudioClip[] sounds;
    AudioSource soundsManager;

    /// <summary>
    /// Prefab asset of each location, kept so StartFight hands stage slot 0 the asset rather than
    /// the menu copy.
    /// </summary>
    GameObject[] locPrefab; 

    /// <summary>
    /// Character index of the last generated enemy.
    /// </summary>
    public int enemyId;
    /// <summary>
    /// Successful stat upgrades since the last ShowWithDelay call; UpgradeAds resets it at 3.
    /// </summary>
    int upgradeCount;


    /// <summary>
    /// Returns the cached instance and searches the scene with FindObjectOfType only while the
    /// cache is null.
    /// </summary>
    public static FighterMenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FighterMenuManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Builds one toggle button and two inactive model copies per character, then sizes the
    /// per-fighter and per-location arrays before Load runs, because Load indexes personsBought,
    /// fightersManager and locationBought by these counts.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < Ufe_Config.characters.Length; i++)
        {
            GameObject newButton = Instantiate(buttonSelectFighter);
            newButton.GetComponent<SelectFighterButton>().idFighter = i;

            // Wraps the whole small profile texture in a sprite with a centered pivot.
            newButton.GetComponent<SelectFighterButton>().iconFighter.sprite = Sprite.Create(Ufe_Config.characters[i].profilePictureSmall, new Rect(0, 0, Ufe_Config.characters[i].profilePictureSmall.width, Ufe_Config.characters[i].profilePictureSmall.height), new Vector2(0.5f, 0.5f));
            newButton.transform.SetParent(content);
            newButton.transform.localScale = Vector3.one;
            newButton.name += "Fighter_" + i + "_" + Ufe_Config.characters[i].characterName;

            GameObject newPerson = Instantiate(Ufe_Config.characters[i].characterPrefab, personPose.position, personPose.rotation);
            persons.Add(newPerson);
            newPerson.transform.SetParent(personPose);
            newPerson.SetActive(false);

            GameObject newPersonEnemy = Instantiate(Ufe_Config.characters[i].characterPrefab, personPoseEnemy.position, personPoseEnemy.rotation);
            personsEnemy.Add(newPersonEnemy);
            newPersonEnemy.transform.SetParent (personPoseEnemy);
            newPersonEnemy.SetActive(false);

        }
        // Mirrors the enemy root on the x axis, so every enemy model is flipped relative to the
        // player side.
        personPoseEnemy.localScale = new Vector3(-1, 1, 1);
        personsBought = new bool[persons.Count];

        fightersManager = new FighterManager[persons.Count];
        // Stage 0 gets no location of its own; StartFight fills it from the chosen location.
        locationBought = new bool[Ufe_Config.stages.Length - 1];

        for (int i = 0; i < persons.Count; i++)
        {
            // Tags each copy with its index and side; only the player copies are cached, because
            // the menu reads their levels every frame.
            fightersManager[i] = persons[i].GetComponent<FighterManager>();
            fightersManager[i].idFighterModel = i;
            fightersManager[i].isPlayer = true;
            personsEnemy[i].GetComponent<FighterManager>().idFighterModel = i;
            personsEnemy[i].GetComponent<FighterManager>().isPlayer = false;
        }

        // Load runs last so that persons, personsBought and the managers above already exist.
        Load();

    }

    void Start()
    {
        // Resets the time scale to 1, so the camera easing in Update, which scales by
        // Time.deltaTime, moves even if the time scale had been changed.
        Time.timeScale = 1;
        soundsManager = GetComponent<AudioSource>();


        // idModel was set by Load in Awake, so the saved fighter is the one shown first.
        persons[idModel].SetActive(true);

        locationModels = new GameObject[Ufe_Config.stages.Length - 1];
        locPrefab = new GameObject[locationModels.Length];
        // Location i is built from stages[i + 1]; only the saved location stays active.
        for (int i = 0; i < locationModels.Length; i++)
        {
            locPrefab[i] = Ufe_Config.stages[i + 1].prefab;

            locationModels[i] = Instantiate(Ufe_Config.stages[i + 1].prefab);
            locationModels[i].transform.SetParent(locBox);
            locationModels[i].SetActive(false);
        }
        locationModels[idLocation].SetActive(true);

        // Each coin icon is the Image under an upgrade button's label; UpdateUI hides it once that
        // stat reaches its max.
        iconMoneyHealth = buttonHealthUpgrade.GetComponentInChildren<Text>().GetComponentInChildren<Image>();
        iconMoneyDamage = buttonDamageUpgrade.GetComponentInChildren<Text>().GetComponentInChildren<Image>();
    }


    void Update()
    {
        // Each frame covers the fraction Time.deltaTime * 4 of the remaining gap, about 6.7
        // percent at 60 frames per second; Lerp clamps the factor to 1, so a frame longer than
        // 0.25 seconds snaps the camera to the anchor.
        cam.position = Vector3.Lerp(cam.position, camPos[camPosId].position, Time.deltaTime * 4);
        cam.rotation = Quaternion.Lerp(cam.rotation, camPos[camPosId].rotation, Time.deltaTime * 4);

        // The whole UI is rebuilt every frame, so the other methods only change fields and never
        // set labels directly.
        UpdateUI();
    }

    void UpdateUI()
    {
        moneyText.text = money.ToString();
        namePlayerSelect.text = namePlayerFight.text = fightersManager[idModelSelected].nameModel;

        // Bars show the level out of 10: a health level of 3 fills 0.3 of the bar, and the max
        // bars show how far the level can go.
        healthBar.fillAmount = (float)fightersManager[idModelSelected].healthLvl / 10;
        damageBar.fillAmount = (float)fightersManager[idModelSelected].damageLvl / 10;


        healthMaxBar.fillAmount = (float)fightersManager[idModelSelected].healthLvlMax / 10;
        damageMaxBar.fillAmount = (float)fightersManager[idModelSelected].damageLvlMax / 10;

        // enemyLevel runs from 0 to 9, so the label reads 1 to 10.
        enemyLevelText.text = "enemy lvl: " + (enemyLevel+1);

        locationsNameText.text = locationNames[idLocationSelected];

        // statPrice is indexed by the current level, so the price is read only while the level is
        // below its max; at the max, the button shows "MAX" and its coin icon is hidden.
        if (fightersManager[idModelSelected].healthLvl < fightersManager[idModelSelected].healthLvlMax)
        {
            int price = fightersManager[idModelSelected].statPrice[fightersManager[idModelSelected].healthLvl];

            buttonHealthUpgrade.interactable = true;
            buttonHealthUpgrade.GetComponentInChildren<Text>().text = price.ToString();
            iconMoneyHealth.enabled = true;
        }
        else
        {
            buttonHealthUpgrade.interactable = false;
            buttonHealthUpgrade.GetComponentInChildren<Text>().text = "MAX";
            iconMoneyHealth.enabled = false;
        }

        if (fightersManager[idModelSelected].damageLvl < fightersManager[idModelSelected].damageLvlMax)
        {
            int price = fightersManager[idModelSelected].statPrice[fightersManager[idModelSelected].damageLvl];

            buttonDamageUpgrade.interactable = true;
            buttonDamageUpgrade.GetComponentInChildren<Text>().text = price.ToString();
            iconMoneyDamage.enabled = true;
        }
        else
        {
            buttonDamageUpgrade.interactable = false;
            buttonDamageUpgrade.GetComponentInChildren<Text>().text = "MAX";
            iconMoneyDamage.enabled = false;
        }

        // Next is hidden on the last location and Previous on the first; with a single location,
        // index 0 is also the last, so both are hidden. For 3 locations, index 1 shows both and
        // index 2 shows only Previous.
        if (idLocationSelected != locationModels.Length - 1 && idLocationSelected != 0)
        {
            buttonNextLocation.SetActive(true);
            buttonPreviousLocation.SetActive(true);
        }
        else if (idLocationSelected == locationModels.Length - 1 && idLocationSelected == 0)
        {
            buttonNextLocation.SetActive(false);
            buttonPreviousLocation.SetActive(false);
        }
        else if (idLocationSelected == locationModels.Length - 1 && idLocationSelected != 0)
        {
            buttonNextLocation.SetActive(false);
            buttonPreviousLocation.SetActive(true);
        }
        else if (idLocationSelected == 0 && idLocationSelected != locationModels.Length - 1)
        {
            buttonNextLocation.SetActive(true);
            buttonPreviousLocation.SetActive(false);
        }

        // The customize panel and the locked notice switch only while the stats panel is closed;
        // an unbought fighter shows the locked notice instead of customize options.
        if (!statsPanel.activeInHierarchy)
        {
            if (personsBought[idModelSelected])
            {
                customizePanel.SetActive(true);
                lockedInfo.SetActive (false);
            }
            else
            {
                customizePanel.SetActive(false);
                lockedInfo.SetActive(true);
            }
            
        }else
        {
            lockedInfo.SetActive(false);
        }


        // An unowned location shows BUY with its price; an owned one shows SELECT and hides the
        // price's parent.
        if (locationBought[idLocationSelected])
        {
            buttonLocation.GetComponentInChildren<Text>().text = "SELECT";
            priceLocation.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            buttonLocation.GetComponentInChildren<Text>().text = "BUY";
            priceLocation.transform.parent.gameObject.SetActive(true);
            priceLocation.text = locationPrice[idLocationSelected].ToString();
        }



        // Same pattern for the fighter: PLAY when owned, otherwise BUY with priceModel.
        if (personsBought[idModelSelected])
        {
            buttonFighter.GetComponentInChildren<Text>().text = "PLAY";
            modelPrice.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            buttonFighter.GetComponentInChildren<Text>().text = "BUY";
            modelPrice.text = fightersManager[idModelSelected].priceModel.ToString();
            modelPrice.transform.parent.gameObject.SetActive(true);
        }

       


        // Fog follows the browsed location, not the committed one.
        RenderSettings.fogColor = fogColor[idLocationSelected];

        if (haveCustomize)
        {
            buttonCastomize.SetActive(true);
            // Module i is shown only when slot i of the previewed fighter holds at least one
            // object, so customize needs at least as many slots as customizeModules has entries.
            for (int i = 0; i < customizeModules.Length; i++)
            {
                if (persons[idModelSelected].GetComponent<FighterManager>().customize[i].customObjects.Length > 0)
                {
                    customizeModules[i].SetActive (true) ;
                }
                else
                {
                    customizeModules[i].SetActive(false);
                }
            }


            // Each existing slot's button has three states. If the browsed object is owned and
            // equipped, it shows a disabled "SELECTED"; if owned but not equipped, "SELECT"; if
            // not owned, "BUY" with that object's price.
            for (int i = 0; i < priceCustomObjectText.Length; i++)
            {
                if (fightersManager[idModelSelected].customize[i].isExist)
                {
                    
                    if (fightersManager[idModelSelected].customize[i].customObjectsBought[fightersManager[idModelSelected].customize[i].idObjectSelected])
                    {
                        if (fightersManager[idModelSelected].customize[i].idObjectSelected == fightersManager[idModelSelected].customize[i].idObject)
                        {
                            priceCustomObjectText[i].gameObject.SetActive(false);
                            buttonsCustomObject[i].interactable = false;

                            buttonsCustomObject[i].GetComponentInChildren<Text>().text = "SELECTED";
                        }
                        else
                        {
                            priceCustomObjectText[i].gameObject.SetActive(false);
                            buttonsCustomObject[i].interactable = true;


                            buttonsCustomObject[i].GetComponentInChildren<Text>().text = "SELECT";
                        }

                    }
                    else
                    {
                        priceCustomObjectText[i].gameObject.SetActive(true);
                        buttonsCustomObject[i].interactable = true;
                        buttonsCustomObject[i].GetComponentInChildren<Text>().text = "BUY";
                        priceCustomObjectText[i].text = fightersManager[idModelSelected].customize[i].customObjectsPrice[fightersManager[idModelSelected].customize[i].idObjectSelected].ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Update indexes camPos with this value every frame, so id must be a valid index;
    /// BuyOrSelectModel uses 2.
    /// </summary>
    public void ChangeCamPos(int id)
    {
        camPosId = id;
    }

    /// <summary>
    /// Steps the browsed location by side and wraps at both ends: with 3 locations, 2 + 1 becomes 0
    /// and 0 - 1 becomes 2. Only that location's model stays active.
    /// </summary>
    public void ChangeLocation(int side)
    {
        idLocationSelected += side;
        if (idLocationSelected >= locationModels.Length)
        {
            idLocationSelected = 0;
        }
        if (idLocationSelected < 0)
        {
            idLocationSelected = locationModels.Length - 1;
        }

        foreach (GameObject loc in locationModels)
        {
            loc.SetActive(false);
        }
        locationModels[idLocationSelected].SetActive(true);

    }

    /// <summary>
    /// An owned location is committed and the fight starts. Otherwise it is bought if money covers
    /// the price, then committed and saved, but the window stays open so a second press starts the
    /// fight; with too little money nothing happens.
    /// </summary>
    public void BuyOrSelectLocation()
    {
        if (locationBought[idLocationSelected])
        {
            idLocation = idLocationSelected;

            locationSelectWindow.SetActive(false);
            StartFight ();
            Save();
            LANRIDORFlurry.Instance.pSetEventKeyVal ("Select Location ", idLocationSelected.ToString ());
        }
        else if(money >= locationPrice[idLocationSelected])
        {
            money -= locationPrice[idLocationSelected];
            locationBought[idLocationSelected] = true;

            idLocation = idLocationSelected;
            Save();

            LANRIDORFlurry.Instance.pSetEventKeyVal ("Buy Location ", idLocationSelected.ToString ());
            GBNHZshow.Instance.ShowWithDelay(4.5f);
        }
    }

    /// <summary>
    /// Preview only: changes idModelSelected and shows that model, without committing or saving
    /// anything.
    /// </summary>
    public void ChangeFighter(int id)
    {
        idModelSelected = id;
        foreach (GameObject per in persons)
        {
            per.SetActive(false);
        }
        persons[idModelSelected].SetActive(true);
    }
    /// <summary>
    /// An owned fighter is committed, the menu moves to the location window and camera anchor 2,
    /// its equipped parts are restored, an enemy is picked, and both characters are stored in
    /// Ufe_Config. An unowned fighter is bought if money suffices, then committed and saved, and
    /// the fighter window stays open.
    /// </summary>
    public void BuyOrSelectModel()
    {
        if (personsBought[idModelSelected])
        {
            idModel = idModelSelected;
            fighterSettingWindow.SetActive(false);
            locationSelectWindow.SetActive(true);
            RefreshModel();

            // GenerateEnemy avoids idModel, so idModel must be committed before this call.
            GenerateEnemy();
            Save();
            ChangeCamPos(2);
            Ufe_Config.p1CharStorage = Ufe_Config.characters[idModelSelected];

            LANRIDORFlurry.Instance.pSetEventKeyVal("Select Fighter ", idModelSelected.ToString());
        }
        else if (money >= fightersManager[idModelSelected].priceModel)
        {
            money -= fightersManager[idModelSelected].priceModel;

            idModel = idModelSelected;
            personsBought[idModelSelected] = true;
            RefreshModel();
            Save();

            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Fighter ", idModelSelected.ToString());
            GBNHZshow.Instance.ShowWithDelay(4.5f);
        }
    }

    /// <summary>
    /// Makes the committed fighter the previewed one and discards browsing: every existing
    /// customize slot returns to its equipped object idObject, with the slot's other objects
    /// hidden.
    /// </summary>
    public void RefreshModel()
    {
        idModelSelected = idModel;
        foreach (GameObject per in persons)
        {
            per.SetActive(false);
        }
        persons[idModel].SetActive(true);

        for (int i = 0; i < persons[idModel].GetComponent<FighterManager>().customize.Length; i++)
        {
            FighterManager.CustomizeObject customizeObject = persons[idModel].GetComponent<FighterManager>().customize[i];
            if (customizeObject.isExist)
            {
                foreach (GameObject obj in customizeObject.customObjects)
                {
                    obj.SetActive(false);
                }
                customizeObject.idObjectSelected = customizeObject.idObject;
                customizeObject.customObjects[customizeObject.idObject].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Previews the next object in a slot and wraps past the end: with 3 objects, index 2 moves to
    /// 0. Only idObjectSelected and visibility change; BuyOrSelectCustomizeObject commits the
    /// choice.
    /// </summary>
    public void ChangeCustomizeObject(int idCustomize)
    {
        FighterManager.CustomizeObject customizeObject = persons[idModelSelected].GetComponent<FighterManager>().customize[idCustomize];
        customizeObject.idObjectSelected++;
        if (customizeObject.idObjectSelected >= customizeObject.customObjects.Length)
        {
            customizeObject.idObjectSelected = 0;
        }
        if (customizeObject.idObjectSelected < 0)
        {
            customizeObject.idObjectSelected = customizeObject.customObjects.Length - 1;
        }


        foreach (GameObject obj in customizeObject.customObjects)
        {
            obj.SetActive(false);
        }

        customizeObject.customObjects[customizeObject.idObjectSelected].SetActive(true);

    }

    /// <summary>
    /// Commits the browsed object. An owned one is equipped at no cost; an unowned one is equipped
    /// only when money covers its price, and it then stays owned. Save stores the result through
    /// SaveCustomize.
    /// </summary>
    public void BuyOrSelectCustomizeObject(int idCustomize)
    {
        FighterManager.CustomizeObject customizeObject = persons[idModelSelected].GetComponent<FighterManager>().customize[idCustomize];
        // SELECT
        if (customizeObject.customObjectsBought[customizeObject.idObjectSelected])
        {
            customizeObject.idObject = customizeObject.idObjectSelected;
            Save();
        }
        // BUY
        else if(money >= customizeObject.customObjectsPrice[customizeObject.idObjectSelected])
        {
            money -= customizeObject.customObjectsPrice[customizeObject.idObjectSelected];

            customizeObject.idObject = customizeObject.idObjectSelected;

            customizeObject.customObjectsBought[customizeObject.idObjectSelected] = true;

            Save();

            GBNHZshow.Instance.ShowWithDelay(4.5f);
        }
    }

    /// <summary>
    /// idStat 0 raises health and 1 raises damage; other ids and unbought fighters do nothing.
    /// Example: health level 2 of max 5, with statPrice[2] = 100 and money 300, leaves money 200
    /// and level 3. Save then reapplies the fight stats.
    /// </summary>
    public void UpgradeStat(int idStat)
    {
        if (personsBought[idModelSelected])
        {
            switch (idStat)
            {
                case 0:
                    int h = fightersManager[idModelSelected].healthLvl;
                    int maxH = fightersManager[idModelSelected].healthLvlMax;
                    // The price is looked up only below the top level, where statPrice[h] exists.
                    if (h < maxH && money >= fightersManager[idModelSelected].statPrice[h])
                    {
                        money -= fightersManager[idModelSelected].statPrice[h];
                        fightersManager[idModelSelected].healthLvl++;
                        Save();
                        UpgradeAds();
                        LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade Health ", "Fighter id = " + idModelSelected , " level " + fightersManager[idModelSelected].healthLvl);
                    }

                    break;
                case 1:
                    int d = fightersManager[idModelSelected].damageLvl;
                    int maxD = fightersManager[idModelSelected].damageLvlMax;
                    if (d < maxD && money >= fightersManager[idModelSelected].statPrice[d])
                    {
                        money -= fightersManager[idModelSelected].statPrice[d];
                        fightersManager[idModelSelected].damageLvl++;
                        Save();
                        UpgradeAds();
                        LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade Damage ", "Fighter id = " + idModelSelected, " level " + fightersManager[idModelSelected].damageLvl);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Counts successful upgrades, calls ShowWithDelay on every third, and restarts the count.
    /// </summary>
    void UpgradeAds()
    {
        upgradeCount++;
        if (upgradeCount == 3)
        {
            upgradeCount = 0;
            GBNHZshow.Instance.ShowWithDelay(4.5f);
        }
    }

    /// <summary>
    /// Hides every enemy copy without choosing a new one.
    /// </summary>
    public void DisableAllEnemyes()
    {
        foreach (GameObject en in personsEnemy)
        {
            en.SetActive(false);
        }
    }

    /// <summary>
    /// Shows one random enemy beside the player and stores its name under "EnemyName". It gives
    /// each of that enemy's existing slots a random object and saves it, then sets its fight stats
    /// from enemyLevel.
    /// </summary>
    public void GenerateEnemy()
    {
        for (int i = 0; i < personsEnemy.Count; i++)
        {
            personsEnemy[i].SetActive(false);
        }
        int randId;

        // Draws until the index differs from idModel; Random.Range with int arguments excludes its
        // upper bound, so every character index can come out.
        do
        {
            randId = Random.Range(0, personsEnemy.Count);
        } while (randId == idModel);


        Ufe_Config.p2CharStorage = Ufe_Config.characters[randId];

        personsEnemy[randId].SetActive(true);

        persons[idModel].SetActive(true);
        nameEnemy.text = personsEnemy[randId].GetComponent<FighterManager>().nameModel;
        PlayerPrefs.SetString("EnemyName", nameEnemy.text);



        // CUSTOMIZE
        FighterManager enemyFighter = personsEnemy[randId].GetComponent<FighterManager>();
        for (int i = 0; i < enemyFighter.customize.Length; i++)
        {
            FighterManager.CustomizeObject customizeObject = enemyFighter.customize[i];
            if (customizeObject.isExist)
            {
                foreach (GameObject obj in customizeObject.customObjects)
                {
                    obj.SetActive(false);
                }
                // Sets the random object as both browsed and equipped, so SaveCustomize stores it.
                customizeObject.idObjectSelected = customizeObject.idObject = Random.Range(0, customizeObject.customObjects.Length);
                customizeObject.customObjects[customizeObject.idObjectSelected].SetActive(true);
                
            }
        }
        enemyFighter.SaveCustomize();

        // Activates the enemy pose root, since the chosen model is a child of it.
        personsEnemy[randId].transform.parent.gameObject.SetActive(true);

        // Enemy damage and life come from enemyLevel, not from that character's saved levels.
        SetUfeUpgrades(randId, false);

        enemyId = randId;
    }

    /// <summary>
    /// Passes the fight its settings: enemyLvl goes into PlayerPrefs, the chosen stage's
    /// boundaries, screenshot and prefab go into stage slot 0 and selectedStage, and scene index 1
    /// is loaded. Location i maps to stage i + 1, as in Start.
    /// </summary>
    public void StartFight()
    {
        PlayerPrefs.SetInt("enemyLvl", enemyLevel);
        Ufe_Config.stages[0].leftBoundary = Ufe_Config.stages[idLocationSelected+1].leftBoundary;
        Ufe_Config.stages[0].rightBoundary = Ufe_Config.stages[idLocationSelected+1].rightBoundary;
        Ufe_Config.stages[0].screenshot = Ufe_Config.stages[idLocationSelected+1].screenshot;
        Ufe_Config.selectedStage = Ufe_Config.stages[idLocationSelected+1];
        Ufe_Config.stages[0].prefab = locPrefab[idLocationSelected];
        LANRIDORFlurry.Instance.pSetEventKeyVal ("Start Fight Woth Enemy Level ", enemyLevel.ToString ());
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Rewrites the damage of the hits in the first move set, and the life points, on the
    /// CharacterInfo held in Ufe_Config. Player: base + base * damageLvl / 10, life 100 + 15 *
    /// healthLvl. Enemy: 0.9 * base + 2 * enemyLevel, life 70 + 15 * enemyLevel. Example: a Medium
    /// hit (base 10) at damageLvl 3 deals 13; an enemy at level 2 deals 9 + 4 = 13 and has 100
    /// life.
    /// </summary>
    private void SetUfeUpgrades(int idFighter, bool isPlayer = true)
    {
        CharacterInfo character = Ufe_Config.characters[idFighter];

        for (int i = 0; i < character.moves[0].attackMoves.Length; i++)
        {
            if (character.moves[0].attackMoves[i].hits.Length > 0)
            {
                for (int k = 0; k < character.moves[0].attackMoves[i].hits.Length; k++)
                {
                    float baseDamage = BaseDamage(character.moves[0].attackMoves[i].hits[0].hitStrength) * (isPlayer ? 1f : 0.9f);
                    character.moves[0].attackMoves[i].hits[k].damageOnHit = baseDamage + (isPlayer ? baseDamage * fightersManager[idFighter].damageLvl / 10 : 2 * enemyLevel);
                    character.moves[0].attackMoves[i].hits[k].damageScaling = false;
                }
            }
        }

        character.lifePoints = (isPlayer ? 100 : 70) + (isPlayer ? 15 * fightersManager[idFighter].healthLvl : 15 * enemyLevel);
    }
    /// <summary>
    /// Maps hit strength to a base damage of 5, 10, 15 or 16; any other strength falls back to 5.
    /// </summary>
    int BaseDamage(HitStrengh hitStrength)
    {
        int damage = 0;
        switch (hitStrength)
        {
            case HitStrengh.Light:
                damage = 5;
                break;
            case HitStrengh.Medium:
                damage = 10;
                break;
            case HitStrengh.Heavy:
                damage = 15;
                break;
            case HitStrengh.Crumple:
                damage = 16;
                break;
            default:
                damage = 5;
                break;
        }
        return damage;
    }
    /// <summary>
    /// Reads saved progress. Missing keys read as 0, so a first run starts with no money, fighter 0
    /// and location 0, owning only fighters flagged freeAtStart and the first location. The closing
    /// Save writes these values back and applies the upgrades.
    /// </summary>
    public void Load()
    {
        money = PlayerPrefs.GetInt("money");
        idModel = idModelSelected = PlayerPrefs.GetInt("idModel");
        idLocation = idLocationSelected = PlayerPrefs.GetInt("idLocation");
        for (int i = 0; i < persons.Count; i++)
        {
            personsBought[i] = (PlayerPrefs.GetInt("personsBought" + i) == 0 ? false : true);
            if (persons[i].GetComponent<FighterManager>().freeAtStart)
            {
                personsBought[i] = true;
            }

            fightersManager[i].Load();
            // Both the player and the enemy copy of each fighter have their own Load called.
            personsEnemy[i].GetComponent<FighterManager>().Load();
        }

        for (int i = 0; i < locationBought.Length; i++)
        {
            locationBought[i] = (PlayerPrefs.GetInt("locationBought" + i) == 0 ? false : true);
        }

        // The first location is always owned, whatever was saved.
        locationBought[0] = true;
        Save();
    }

    /// <summary>
    /// Writes stat levels and customization only for the previewed fighter, plus money, the
    /// committed ids and every ownership flag, then flushes with PlayerPrefs.Save. The final
    /// SetUfeUpgrades keeps that fighter's fight damage and life in step with its levels.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt("healthLvl" + idModelSelected, fightersManager[idModelSelected].healthLvl);
        PlayerPrefs.SetInt("damageLvl" + idModelSelected, fightersManager[idModelSelected].damageLvl);

        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("idModel", idModel);
        PlayerPrefs.SetInt("idLocation", idLocation);

        for (int i = 0; i < persons.Count; i++)
        {
            PlayerPrefs.SetInt("personsBought" + i, (personsBought[i] ? 1 : 0));
        }

        for (int i = 0; i < locationBought.Length; i++)
        {
            PlayerPrefs.SetInt("locationBought" + i, (locationBought[i] ? 1 : 0));
        }

        fightersManager[idModelSelected].SaveCustomize();
        PlayerPrefs.Save();

        SetUfeUpgrades(idModelSelected);
    }

    /// <summary>
    /// Steps the enemy level by side and wraps within 0 to 9: 9 + 1 becomes 0, and 0 - 1 becomes 9.
    /// </summary>
    public void ChangeEnemyLevel(int side)
    {
        enemyLevel += side;

        if (enemyLevel > 9)
        {
            enemyLevel = 0;
        }
        if (enemyLevel < 0)
        {
            enemyLevel = 9;
        }
    }

    /// <summary>
    /// PlayOneShot lets clips overlap on the single AudioSource; id must index sounds.
    /// </summary>
    public void PlayerSound(int id)
    {
        soundsManager.PlayOneShot(sounds[id]);
    }
}
