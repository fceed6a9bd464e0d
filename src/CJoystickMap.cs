using System;
using GartaLio.ObmeLio;
using UnityEngine;

/// <summary>
/// Says which of Unity's joystick inputs, a button or an axis number, each CJoystick.Axis reads.
/// </summary>
public class CJoystickMap : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public CJoystick.Axis axis;
        public bool isButton;
        public int number;
    }

    [Serializable]
    public class AxisSprite
    {
        public CJoystick.Axis axis;
        public Sprite sprite;
    }

    public Entry[] entries;

    [NonSerialized]
    public bool cached;
    private Entry[] _cache;

    public void CacheData()
    {
        _cache = new Entry[ CEnumUtils.GetValues<CJoystick.Axis>().Length ];
        foreach( Entry entry in entries )
            _cache[ (int)entry.axis ] = entry;
        cached = true;
    }

    public Entry GetEntry( CJoystick.Axis aAxis )
    {
        return _cache[ (int)aAxis ];
    }

    public void PrintMap()
    {
        Debug.Log( name );
        foreach( Entry entry in entries )
            Debug.Log( entry.axis + ": " + ( entry.isButton ? "button " : "axis " ) + entry.number );
    }

    public static Sprite GetValue( AxisSprite[] aSprites, CJoystick.Axis aAxis )
    {
        foreach( AxisSprite axisSprite in aSprites )
        {
            if( axisSprite.axis == aAxis )
                return axisSprite.sprite;
        }
        return null;
    }
}
