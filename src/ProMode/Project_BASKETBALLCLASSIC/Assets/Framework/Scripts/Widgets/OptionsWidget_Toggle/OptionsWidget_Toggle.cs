/*
 * Drives one on/off switch in an options screen, chosen by the public per-instance Type field, in
 * either the front end (UIFE) or the game UI (UIGame). Start caches both UI singletons, which
 * later code checks for null, and picks the on colour by option group. Setting toggleValue always
 * redraws the switch position and backing colour. Toggle flips the value, then per option either
 * saves it to PlayerPrefs and applies it, or opens a shop or error and in some cases flips the
 * switch back. ConfirmToggleValue reloads the three purchasable options from PlayerPrefs.
 */
using UnityEngine;

//----------------------------
public class OptionsWidget_Toggle : MonoBehaviour
{
    //----------------------------
    public enum TOGGLE
    {
        MULTIPLIER_DOUBLE,
        INFINITE_POWERUPS,
        MULTIPLIER_QUAD,
        CLOTH,
        VISUAL_FILTER,
        LANDSCAPE_MODE,
    }

    //----------------------------
    public OptionsWidget_Toggle.TOGGLE Type;

    //----------------------------
    private UIFE _uiFE;
    private UIGame _uiGame;
    private AmplifyColorEffect _visualEffectFE;

    private Transform _toggleSwitch;
    private AnimatedColor _backingColor;

    private Color _toggleColor0;
    private Color _toggleColor1;

    //------------------------------
    private void Start()
    {
        _uiFE = UIFE.instance;
        _uiGame = UIGame.instance;

        Transform t = transform;
        _toggleSwitch = t.Find("Toggle/Switch");
        _backingColor = t.Find("Toggle/Backing").GetComponent<AnimatedColor>();

        // The off colour is shared; the on colour differs between the three purchasable options
        // and the other three.
        _toggleColor0 =  new Color( 0.004f, 0.024f, 0.282f );
        switch (Type)
        {
            case TOGGLE.MULTIPLIER_DOUBLE:
            case TOGGLE.INFINITE_POWERUPS:
            case TOGGLE.MULTIPLIER_QUAD:
                _toggleColor1 = new Color(0.99607f, 0.91372f, 0.66666f);
                break;
            case TOGGLE.CLOTH:
            case TOGGLE.VISUAL_FILTER:
            case TOGGLE.LANDSCAPE_MODE:
            default:
                _toggleColor1 = new Color(0.07058f, 1.0f, 0.00392f);
                break;
        }
    }

    //------------------------------
    private bool _toggleValue;
    public bool toggleValue
    {
        get { return _toggleValue; }

        set
        {
            // UpdateToggleSprites runs even when the value is unchanged, so assigning the current
            // value redraws the switch.
            if (_toggleValue != value) { _toggleValue = value; }

            UpdateToggleSprites();
        }
    }

    //------------------------------
    public void ConfirmToggleValue()
    {
        switch (Type)
        {
            case TOGGLE.INFINITE_POWERUPS:
                // PlayerPrefs.GetInt returns 0 for a missing key, so an option never saved reads
                // as off.
                toggleValue = (PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey) == 1) ? true : false;
                break;

            case TOGGLE.MULTIPLIER_DOUBLE:
                toggleValue = (PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == 1) ? true : false;
                break;

            case TOGGLE.MULTIPLIER_QUAD:
                toggleValue = (PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == 1) ? true : false;
                break;

            default:
                //do nothing--just use whatever the incoming toggle value is
                break;
        }
    }

    //------------------------------
    private void UpdateToggleSprites()
    {       
        _backingColor.color = (_toggleValue) ? _toggleColor1 : _toggleColor0;
        // Keeps the switch's distance from centre and only sets its side, right when on and left
        // when off: x = −12 turned on becomes 12. Y and z are reset to 0.
        _toggleSwitch.localPosition = new Vector3(Mathf.Abs(_toggleSwitch.localPosition.x) * ((_toggleValue) ? 1.0f : -1.0f), 0.0f, 0.0f);
    }

    //------------------------------
    private bool _enableToggle = true;
    public void Toggle()
    {
        // Once DisableToggle has run, calls are ignored; nothing in this class sets the flag back.
        if (!_enableToggle) { return; }

        // The value is flipped first, so each case below reads the new state.
        toggleValue = !toggleValue;
        
        bool playSFX = true;

        switch (Type)
        {
            case TOGGLE.MULTIPLIER_DOUBLE:

                // Owning either this item or the VIP package unlocks the option.
                if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString()) ||
                 SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
                {
                    PlayerPrefs.SetInt(GameEngine.OptionsCurrencyDoubleKey, (_toggleValue) ? 1 : 0);
                    
                    if (_uiFE != null) { _uiFE.ToggleMultipliers(Type, _toggleValue); }
                    else if (_uiGame != null) { _uiGame.ToggleMultipliers(Type, _toggleValue); }
                }
                else
                {
                    // Locked: a shop opens and the toggle sound is suppressed. In-game the switch
                    // is also flipped back to its previous state.
                    if (_uiFE != null) { _uiFE.ToggleMultiplierShop(); }
                    else if (_uiGame != null)
                    {
                        _uiGame.ToggleOptionsShop();
                        toggleValue = !toggleValue;
                    }
                    playSFX = false;
                }
                break;

            case TOGGLE.MULTIPLIER_QUAD:

                if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.QuadCurrency.ToString()) ||
                 SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
                {
                    PlayerPrefs.SetInt(GameEngine.OptionsCurrencyQuadKey, (_toggleValue) ? 1 : 0);

                    if (_uiFE != null) { _uiFE.ToggleMultipliers(Type, _toggleValue); }
                    else if (_uiGame != null) { _uiGame.ToggleMultipliers(Type, _toggleValue); }
                }
                else
                { 
                    if (_uiFE != null) { _uiFE.ToggleMultiplierShop(); }
                    else if (_uiGame != null)
                    {
                        _uiGame.ToggleOptionsShop();
                        toggleValue = !toggleValue;
                    }
                    playSFX = false;
                }
                break;

            case OptionsWidget_Toggle.TOGGLE.INFINITE_POWERUPS:

                // Unlike the multipliers, an unlocked infinite-powerups change is only saved,
                // without notifying either UI.
                if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString()) ||
                 SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
                {
                    PlayerPrefs.SetInt(GameEngine.OptionsInfinitePowerupsKey, (_toggleValue) ? 1 : 0);
                }
                else
                {
                    if (_uiFE != null) { _uiFE.ToggleInfinitePowerupsShop(); }
                    else if (_uiGame != null) 
                    { 
                        _uiGame.ToggleOptionsShop();
                        toggleValue = !toggleValue;
                    }
                    playSFX = false;
                }
                break;

            case OptionsWidget_Toggle.TOGGLE.CLOTH:

                PlayerPrefs.SetInt(GameEngine.OptionsClothKey, (_toggleValue) ? 1 : 0);

                // Cloth assets are updated right away only in-game; the customizer coroutine runs
                // on this component, so it stops if this object is disabled or destroyed.
                if (_uiGame != null)
                {
                    GameAssets.instance.SetClothSettings(_toggleValue);
                }

                StartCoroutine(AccessoryCustomizer.instance.UpdateClothSettings());
                break;

            case TOGGLE.VISUAL_FILTER:
                PlayerPrefs.SetInt(GameEngine.OptionsVisualFilterKey, (_toggleValue) ? 1 : 0);
                CameraMain.instance.amplify.enabled = _toggleValue;

                if (_uiFE != null)
                {
                    // The front-end camera's effect is looked up once and cached for later
                    // toggles.
                    if (_visualEffectFE == null) { _visualEffectFE = GameObject.Find("FE/CameraRig/Pivot/FECamera").GetComponent<AmplifyColorEffect>(); }
                    _visualEffectFE.enabled = _toggleValue;
                }
                
                break;

            case TOGGLE.LANDSCAPE_MODE:

                // Landscape mode can't be changed in-game: the error is shown, the switch reverts,
                // and nothing is saved.
                if (_uiGame != null)
                {
                    _uiGame.Show_LandscapeModeError();
                    toggleValue = !toggleValue;
                }
                else
                {
                    PlayerPrefs.SetInt(GameEngine.OptionsLandscapeModeKey, (_toggleValue) ? 1 : 0);
                    GameEngine.instance.ResetResolution( true );
                }
                break;
        }

        if (playSFX)
        {
            // The switch sound plays only outside the front-end game state and only when no shop
            // was opened.
            if (GameStateManager.instance.gameState != GameStateManager.GAME_STATE.FE)
            {
                if (_toggleValue)  { SFXManager.instance.Toggle1(); }
                else { SFXManager.instance.Toggle0(); }
            }
        }
    }

    //------------------------------
    public void DisableToggle()
    {
        _enableToggle = false;
    }
}
