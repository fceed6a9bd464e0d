using System;
using UnityEngine;
    
public class CInputConfig : ScriptableObject 
{
    //Create a new entry in this array for every different joystick.
    public CInputConfig.JoystickMap[] maps;
    //Default Joystick Map to use when no match is found
    public CJoystickMap defaultMap;
    //Default controller UI image for button descriptions
    public Sprite defaultControllerSprite;
    //Store default joystick UI sprites
    public CJoystickMap.AxisSprite[] defaultAxisSprites;

    //Helper function to make all names upper case
    public void Capitalize()
    {
        // Upper-cases the stored names so that GetJoystickMap, which upper-cases device names,
        // compares case-insensitively.
        for( int i = 0; i < maps.Length; i++ )
        {
            string[] names = maps[i].names;
            for( int j = 0; j < names.Length; j++ )
            {
                names[ j ] = names[ j ].ToUpper();
            }
        }
    }

    /// <summary>
    /// Class to hold a list of names meant to identify a joystick along with its joystick map.
    /// Can also contain special platform specific maps.
    /// </summary>
    [Serializable]
    public class JoystickMap
    {
        /// <summary>
        /// Each entry is matched as a substring of the upper-cased device name.
        /// </summary>
        public string[] names;

        public CJoystickMap map;
        public CJoystickMap linuxMap;
        public CJoystickMap macMap;
    }

    public CJoystickMap xboxMap;

    public string[] xboxNames;
}
