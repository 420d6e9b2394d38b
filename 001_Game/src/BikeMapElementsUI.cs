/*
 * Drives the bike-map travel screen. On opening it shows only the destination buttons whose
 * story-step rules pass, selects the button named after the current scene, and shows the selected
 * destination's localized title. While the map is open, LateUpdate watches the event system's
 * selection to refresh the title and closes the map on cancel. ChangeScene picks a target from the
 * same rules and either starts a scene-change effect or activates a cause-and-effect. The rules in
 * locationsConf are copied into a name-keyed dictionary in Start, so the map must not be opened
 * before Start has run.
 */
using System;
using System.Collections.Generic;
using Services.Audio;
using Services.Input;
using TMPro;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Object = UnityEngine.Object;


public class BikeMapElementsUI : MonoBehaviour
{
    public GameObject parentElementsUI;
    public TMP_Text locationInfo;
    public UnityEngine.EventSystems.EventSystem bikeMapEventSystem;

    private GameObject currentSelected;
    private GameObject previousSelected;

    private readonly Color activatedColorButton = Color.white;
    private readonly Color deactivatedColorButton = new Color(1f, 1f, 1f, 0.5f);

    /// <summary>
    /// Each entry ties a button object name to its step rules, tried in array order. A rule's key
    /// is its name, an underscore and its step, so Steps("main", 208) is checked as "main_208". A
    /// rule with step 0 makes its button always visible. A target starting with "effect_" names a
    /// cause-and-effect instead of a scene.
    /// </summary>
    private readonly BikeMapLocations[] locationsConf =
    {
        new BikeMapLocations(
            "SRBaseDesert",
            new[]
            {
                new StepLocation(new Steps("main", 190), "effect_animation_ending_demo"), 
                new StepLocation(new Steps("main", 208), "SRBaseDesert"), 
                new StepLocation(new Steps("main", 360), "SRBaseDesert"), 
                new StepLocation(new Steps("main", 365), "SRBaseDesert"), 
                new StepLocation(new Steps("main", 420), "SRBaseDesert"), 
                new StepLocation(new Steps("main", 425), "SRBaseDesert")
            },
            "Base de los Scrap Riders"
            ),

        new BikeMapLocations(
            "BakersDumpFarm",
            new[]
            {
                new StepLocation(new Steps("main", 208), "BakersDumpBridge"),
                new StepLocation(new Steps("main", 360), "BakersDumpFarm"),
                new StepLocation(new Steps("main", 365), "BakersDumpFarm"),
                new StepLocation(new Steps("main", 420), "BakersDumpFarm"),
                new StepLocation(new Steps("main", 425), "BakersDumpFarm")
            },
            "Granja de los Baker"
            ),

        new BikeMapLocations(
            "ClayBarDesert",
            new[]
            {
                new StepLocation(new Steps("main", 190), "ClayBarDesert"),
                new StepLocation(new Steps("main", 360), "ClayBarDesert"),
                new StepLocation(new Steps("main", 365), "ClayBarDesert"),
                new StepLocation(new Steps("main", 420), "ClayBarDesert"),
                new StepLocation(new Steps("main", 425), "ClayBarDesert")
            },
            "Bar de Clay"
            ),

        new BikeMapLocations(
            "UberCityGates",
            new[]
            {
                new StepLocation(new Steps("main", 365), "effect_animation_go_to_ubercity"),
                new StepLocation(new Steps("main", 420), "UberCityGates"),
                new StepLocation(new Steps("main", 425), "UberCityGates")
            },
            "Puertas de Uber City"
            ),

        new BikeMapLocations(
            "UberCityIronPinUps",
            new[]
            {
                new StepLocation(new Steps("main", 420), "UberCityIronPinUps"),
                new StepLocation(new Steps("main", 425), "UberCityIronPinUps")
            },
            "Distrito de las Shimai Sisters"
            ),

        new BikeMapLocations(
            "UberCityVikings",
            new[]
            {
                new StepLocation(new Steps("main", 420), "UberCityVikings"),
                new StepLocation(new Steps("main", 425), "UberCityVikings")
            },
            "Distrito de los Vikings"),

        new BikeMapLocations(
            "UberCityAIRS",
            new[]
            {
                new StepLocation(new Steps("main", 420), "UberCityAIRS"),
                new StepLocation(new Steps("main", 425), "UberCityAIRS")
            },
            "Distrito de los AIRS"),

        new BikeMapLocations(
            "BlackWarriorsEntrance",
            new[]
            {
                new StepLocation(new Steps("main", 420), "BlackWarriorsEntrance"),
                new StepLocation(new Steps("main", 425), "BlackWarriorsEntrance")
            },
            "Distrito de los BlackWarriors"),

        new BikeMapLocations("Exit",
            new[] {new StepLocation(new Steps("main", 0), "")},
            "Salir")
    };

    /// <summary>
    /// Filled from locationsConf in Start and keyed by button object name; a duplicate name in
    /// locationsConf would make Dictionary.Add throw.
    /// </summary>
    private readonly IDictionary<string, BikeMapLocations> locations = new Dictionary<string, BikeMapLocations>();
    private bool IsActive => parentElementsUI.activeInHierarchy;

    private Transform _locationsTr;
    private UnityEngine.UI.Image _travelButton;
    private TMP_Text _travelLabel;

    private void Awake()
    {
        // parentElementsUI is overwritten here with the child named ParentElementsUI, so any value
        // set in the inspector is replaced.
        parentElementsUI = transform.Find("ParentElementsUI").gameObject;
        
        _locationsTr = parentElementsUI.transform.Find("Locations");
        
        // The colour of this button's image and label shows whether any destination can be
        // travelled to.
        var buttonTr = parentElementsUI.transform.Find("Buttons").Find("Submit");
        _travelButton = buttonTr.GetComponentInChildren<UnityEngine.UI.Image>();
        _travelLabel = buttonTr.GetComponentInChildren<TMP_Text>();
    }

    private void Start()
    {
        foreach (var keyValuePair in locationsConf)
        {
            locations.Add(keyValuePair.gameObjectName, keyValuePair);
        }

        if (bikeMapEventSystem == null)
        {
            bikeMapEventSystem = transform.Find("ParentElementsUI/EventSystem")
                .GetComponent<UnityEngine.EventSystems.EventSystem>();
        }

        // The map starts hidden, and this call returns early, so no selection work happens yet.
        SetParentElementsActive(false);
    }

    public void SetParentElementsActive(bool isActive)
    {
        // Closing only hides the panel; buttons, colours and selection are left as they were.
        parentElementsUI.SetActive(isActive);
        if (!isActive)
        {
            return;
        }

        // Inactive buttons are included so that ones hidden on an earlier opening can be shown
        // again. Any child Button whose object name is not a location key is hidden.
        var buttons = GetComponentsInChildren<UnityEngine.UI.Button>(true);
        var hasVisibleLocations = 0;
        for (var i = 0; i < buttons.Length; i++)
        {
            var locationIsActive = false;

            if (locations.ContainsKey(buttons[i].gameObject.name))
            {
                // Rules are tried in order. The first that passes, either accepted by
                // CheckEqualsThan or having step 0, shows the button and counts it once.
                for (var j = 0; j < locations[buttons[i].gameObject.name].stepLocation.Length; j++)
                {
                    var nameStep =
                        locations[buttons[i].gameObject.name].stepLocation[j].storyStep.name + "_" +
                        locations[buttons[i].gameObject.name].stepLocation[j].storyStep.step;
                    if (StoryStepManager.instance.CheckEqualsThan(nameStep) ||
                        locations[buttons[i].gameObject.name].stepLocation[j].storyStep.step == 0)
                    {
                        locationIsActive = true;
                        hasVisibleLocations += 1;
                        break;
                    }
                }
            }

            buttons[i].gameObject.SetActive(locationIsActive);
        }

        // With no visible destination, the travel button and label are dimmed to half alpha, the
        // title is cleared, and no button is selected.
        if (hasVisibleLocations <= 0)
        {
            _travelButton.color = deactivatedColorButton;
            _travelLabel.color = deactivatedColorButton;
            locationInfo.text = string.Empty;
            return;
        }
        
        _travelButton.color = activatedColorButton;
        _travelLabel.color = activatedColorButton;
        
        // Locations must hold a child named exactly like the active scene; otherwise Find returns
        // null and .gameObject throws.
        bikeMapEventSystem.firstSelectedGameObject =
            _locationsTr.Find(SceneManager.GetActiveScene().name).gameObject;
        // This is set directly and OnItemSelected is called, so the title shows at once instead of
        // waiting for LateUpdate.
        currentSelected = bikeMapEventSystem.firstSelectedGameObject;
        OnItemSelected();
    }

    private void LateUpdate()
    {
        if (!IsActive)
        {
            return;
        }

        // A change is detected by comparing against the object stored by the last OnItemSelected,
        // so each new selection plays the sound and updates the title only once.
        currentSelected = GetCurrentSelected();
        if (currentSelected != previousSelected)
        {
            OnItemSelected();
        }


        if (InputService.HandlerForUI.cancelIsPressedDown)
        {
            CloseBikeMap();
        }
    }

    /// <summary>
    /// When the event system has nothing selected, the previous selection is kept, so the title and
    /// ChangeScene still have a target.
    /// </summary>
    private GameObject GetCurrentSelected()
    {
        return bikeMapEventSystem.currentSelectedGameObject != null
            ? bikeMapEventSystem.currentSelectedGameObject
            : previousSelected;
    }

    private void OnItemSelected()
    {
        AudioService.PlaySound("UIT_Type");

        // Buttons without an entry show their object name after a NO KEY:: prefix instead of a
        // title.
        if (locations.ContainsKey(currentSelected.name))
        {
            locationInfo.text = LocalizationManager.GetLocalizedValue(locations[currentSelected.name].locationTitle);
        }
        else
        {
            locationInfo.text = "NO KEY::" + currentSelected.name;
        }

        previousSelected = GetCurrentSelected();
    }

    public void ChangeScene()
    {
        // This starts as the current scene name so that, if no rule passes, the comparison below
        // ends the method without doing anything.
        var activeSceneName = SceneManager.GetActiveScene().name;
        for (var i = 0; i < locationsConf.Length; i++)
        {
            if (locationsConf[i].gameObjectName == GetCurrentSelected().name)
            {
                // Every rule is tried and each passing scene rule overwrites the target, so the
                // last passing one wins; a passing effect_ rule returns at once. For example, if
                // main_190 and main_208 both pass for SRBaseDesert, the first rule is hit first
                // and launches the cause-and-effect with id "animation_ending_demo".
                for (var j = 0; j < locationsConf[i].stepLocation.Length; j++)
                {
                    var nameStep = locationsConf[i].stepLocation[j].storyStep.name + "_" +
                                   locationsConf[i].stepLocation[j].storyStep.step;
                    if (StoryStepManager.instance.CheckEqualsThan(nameStep))
                    {
                        if (locationsConf[i].stepLocation[j].locationNameToLoad.Contains("effect_"))
                        {
                            var id = locationsConf[i].stepLocation[j].locationNameToLoad
                                .Replace("effect_", "");
                            LaunchCauseEffect(id);
                            return;
                        }

                        activeSceneName = locationsConf[i].stepLocation[j].locationNameToLoad;
                    }
                }
            }
        }

        // Choosing the current scene does nothing: no sound plays and the map stays open.
        if (SceneManager.GetActiveScene().name == activeSceneName)
        {
            return;
        }

        AudioService.PlaySound("SFX_Bike_Rast_Off");
        AudioService.PlaySound("SFX_Map_RideAway");
        SetParentElementsActive(false);
        // Scene loading goes through the cause-and-effect spawner with id LaunchBikeMap, which
        // must carry an EffectChangeScene.
        var effect = SelectorsManager.GetCauseAndEffectSpawnerBySpawnId("LaunchBikeMap")
            .GetComponent<EffectChangeScene>();
        effect.sceneToLoad = activeSceneName;
        effect.LaunchEffect();
    }

    private void CloseBikeMap()
    {
        SetParentElementsActive(false);
        
        AudioService.PlaySound("SFX_Bike_Rast_Off");
        AudioService.PlaySound("UI_CloseActionDialog");
        
        // Hands control back to the BikeMapStateMachine found under the player.
        SelectorsManager.Player.GetComponentInChildren<BikeMapStateMachine>().GoToBikeExit();
    }

    /// <summary>
    /// Closes the map and activates the cause-and-effect whose id is the rule target without its
    /// effect_ prefix; no scene is loaded here.
    /// </summary>
    private void LaunchCauseEffect(string id)
    {
        SetParentElementsActive(false);
        AudioService.PlaySound("SFX_Bike_Rast_DriveAway");
        AudioService.PlaySound("SFX_Bike_Rast_Off");
        var gameObject = SelectorsManager.GetCauseAndEffectById(id).gameObject;
        gameObject.SetActive(true);
    }
}
