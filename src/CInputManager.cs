using GartaLio;
using GartaLio.ObmeLio;
using System;
using UnityEngine;

/// <summary>
/// Handles the input of different joysticks
/// </summary>
public class CInputManager : MonoBehaviour
{
    //Use only as a last resort
    public static CInputManager Inst { get; private set; }

    //Constants
    public const int KEYBOARD_NUM = -2;
    /// <summary>
    /// Kept as the name of the extra device tied to XInput.
    /// </summary>
    const string XINPUT_NAME = "XBox 360 Joystick (CXInput)";

    //Serializable input configuration
    [SerializeField] private CInputConfig _inputConfig;
    //If true, will override default unity input
    [SerializeField] public bool useXInput;

    //Joystick Instances//
    private CJoystick[] _joysticks;
    public static CJoystick[] joysticks
    {
        get { return CInputManager.Inst._joysticks; }
    }
    private string[] _joystickNames;
    //Callback for when joysticks change
    private Action _joysticksChangeCallback;
    //Store default joystick UI sprites
    private Sprite[] _defaultAxisSprites;

    //Checks whether or not we should use unity's in-built updating
    //If false, user needs to call APIUpdate on a new monobehavior. 
    private bool _unityUpdate = true;

    public void APIUpdate()
    {
        _unityUpdate = false;
        InUpdate();
    }

    void Awake()
    {
        if ( Inst != null && Inst != this )
        {
            Destroy( gameObject );
            return;
        }

        Inst = this;

        // Only logs; GetJoystickMap still uses defaultMap later, so a missing map fails there.
        if( _inputConfig.defaultMap == null )
        {
            Debug.LogError( "You must set a default joystick map" );
        }

        _inputConfig.Capitalize();
        
        //Populate default axis sprite array (so that we don't need to loop through)
        CJoystick.Axis[] axis = CEnumUtils.GetValues<CJoystick.Axis>();
        _defaultAxisSprites = new Sprite[ axis.Length ];
        for( int i = 0; i < axis.Length; i++ )
        {
            CJoystick.Axis input = axis[i];
            // The array is indexed by the enum's integer value, so the values must run from 0
            // without gaps.
            _defaultAxisSprites[ (int)input ] = CJoystickMap.GetValue( _inputConfig.defaultAxisSprites, input ); 
        }

        _unityUpdate = true;
    }

    void Start()
    {
        CInputControl.Init();
        CInputControl.useXInput = useXInput;
        CheckJoysticks();
    }

    void Update()
    {
        // Turned off once APIUpdate is called so pads are not updated twice in one frame.
        if( _unityUpdate )
            InUpdate();
    }

    void InUpdate()
    {
        //Update all CJoystick instances (required for joystick key & axis syncing)
        for( int i = 0; i < _joysticks.Length; i++ )
        {
            CJoystick j = _joysticks[ i ];
            if( j != null )
                j.Update();
        }

        //Update helper class
        CInputControl.Update();

        //Check joystick count
        string[] jNames = Input.GetJoystickNames();
        //If there's a joystick change, is re-check all joysticks and notify any listeners
        if( ListsAreDifferent( jNames, _joystickNames ) )
        {
            Debug.Log( "Rechecking joysticks" );

            _joystickNames = jNames;
            CheckJoysticks();

            // Listeners are told after the joystick array is rebuilt, so they see the new state.
            if( _joysticksChangeCallback != null )
                _joysticksChangeCallback();
        }
    }

    /// <summary>
    /// Returns the joystick map with the corresponding name from our input config.
    /// Returns default joystick map as a fallback
    /// </summary>
    public CJoystickMap GetJoystickMap( string aName )
    {
        string name = aName.ToUpper();
        for( int i = 0; i < _inputConfig.maps.Length; i++ )
        {
            CInputConfig.JoystickMap joyMap = _inputConfig.maps[ i ];
            for( int j = 0; j < joyMap.names.Length; j++ )
            {
                // The first map in config order whose name matches wins, so specific names should
                // come before broader ones.
                if( name.Contains( joyMap.names[ j ] ) )
                {

                    CJoystickMap map = joyMap.map; 
                    // Data is cached lazily on first use, and the cache stays on the shared asset.
                    if( !map.cached )
                    {
                        map.CacheData();
                    }

                    return map;
                }
            }
        }

        //Cache default data (for faster queries)
        if( !_inputConfig.defaultMap.cached )
        {
            _inputConfig.defaultMap.CacheData();
        }

        //If we can't find a valid map, we are returning our default map whcih is a keyboard setup
        return _inputConfig.defaultMap;
    }

    /// <summary>
    /// Returns the specified CJoystick instance or null if the number is not between the joystick count.
    /// </summary>
    /// <param name="aIndex">Joystick number</param>
    public CJoystick GetJoystick( int aIndex )
    {
        if( aIndex >= 0 && aIndex < _joysticks.Length )
            return _joysticks[ aIndex ];
        return null;
    }

    /// <summary>
    /// Checks all current joystick set ups and instantiates new CJoystick instances as needed.
    /// </summary>
    public void CheckJoysticks()
    {
        _joystickNames = Input.GetJoystickNames();
        int extra = 0;
        // The array keeps one slot per name Unity reports, so a joystick's index equals Unity's
        // joystick slot.
        _joysticks = new CJoystick[ _joystickNames.Length ];

        bool extraAdded = false;
        
        for( int i = 0; i < _joystickNames.Length; i++ )
        {
            string name = _joystickNames[ i ];

            //Instantiates new joystick
            if( name != string.Empty )
            {
                //Skip extra joystick added for XInput
                if( !extraAdded )
                {
                    CJoystickMap map = GetJoystickMap( name );

                    //Create new CJoystick
                    CJoystick newJoystick = new CJoystick();
                    newJoystick.SetMap( map, i );
                    newJoystick.name = name;
                    _joysticks[ extra + i ] = newJoystick;
                }
            }
            else
            {
                // Unity reports disconnected pads as empty names; the slot is kept as null so
                // later indices do not shift.
                _joysticks[ extra + i ] = null;
            }

            extraAdded = false;
        }
    }

    /// <summary>
    /// Expects both arrays to be non-null.
    /// </summary>
    static bool ListsAreDifferent( string[] aList1, string[] aList2 )
    {
        if( aList1.Length != aList2.Length )
        {
            return true;
        }
        for( int i = 0; i < aList1.Length; i++ )
        {
            if( aList1[ i ] != aList2[ i ] )
            {
                return true;
            }
        }
        return false;
    }

    //Set a callback onto a function to react to joystick changes
    public void SetJoystickChangeCallback( Action aCallback )
    {
        _joysticksChangeCallback = aCallback;
    }

    //Helper funcion to print out joysticks and their respective button map
    public void PrintMaps()
    {
        for( int i = 0; i < _joysticks.Length; i++ )
        {
            if( _joysticks[ i ] != null )
                _joysticks[ i ].GetMap().PrintMap();
        }
    }
    
    /// <summary>
    /// Gets an array of joystick names. This does not include padding from extra joysticks added or removed. 
    /// Padding included in CheckJoysticks, but we don't want to show padding as these are not real joysticks we want
    /// </summary>
    /// <param name="aList"></param>
    public void GetJoystickNames( ref string[] aList )
    {
        aList = new string[_joysticks.Length];
        for( int i = 0; i < _joysticks.Length; i++ )
        {
            CJoystick joys = _joysticks[ i ];
            if( joys != null )
                aList[ i ] = _joysticks[ i ].name;
            else 
                aList[ i ] = "EMPTY";
        }
    }
    
    /// <summary>
    /// Returns the default sprite for the given Axis accross all controllers
    /// </summary>
    /// <param name="aKey">Axis key</param>
    public Sprite GetDefaultSprite( CJoystick.Axis aKey )
    {
        // Indexed by the enum value, set up in Awake.
        return _defaultAxisSprites[ (int)aKey ];
    }

    public Sprite GetDefaultControllerSprite()
    {
        return _inputConfig.defaultControllerSprite;
    }
}
