using UnityEngine;

namespace GartaLio.ObmeLio
{    
    /// <summary>
    /// Helper class to work with multiple joystick
    /// </summary>
    public static class CInputControl
    {
        /// <summary>
        /// Checks whether or not the plugin should use CXInput
        /// </summary>
        private static bool _useXInput;
        /// <summary>
        /// Only stores the flag, copied in from CInputManager at Start.
        /// </summary>
        public static bool useXInput
        {
            get { return _useXInput; }
            set { _useXInput = value; }
        }

        public static void Init()
        {

        }

        public static void Update()
        {
        }

        /// <summary>
        /// Returns the Axis value of the given Joystick.
        /// Similar to Unity's InputManager, it will return value between -1 and 1 for a full half turn.
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aAxis">Axis</param>
        public static float GetAxis( int aNum, CJoystick.Axis aAxis )
        {
            // Every query returns a neutral value, 0 or false, for an unknown index or an empty
            // slot, so callers need no bounds checks.
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetAxis( aAxis );
            return 0f;
        }

        /// <summary>
        /// Returns whether or not the specified Joystick is being pressed.
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aButton">Button</param>
        public static bool GetButton( int aNum, CJoystick.Axis aButton )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetButton( aButton );
            return false;
        }

        /// <summary>
        /// Returns wheter or not the specified Joystick was pressed down this frame.
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aButton">Button</param>
        public static bool GetButtonDown( int aNum, CJoystick.Axis aButton )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetButtonDown( aButton );
            return false;
        }

        /// <summary>
        /// Returns wheter or not the specified Joystick was released this frame
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aButton">Button</param>
        public static bool GetButtonUp( int aNum, CJoystick.Axis aButton )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetButtonUp( aButton );
            return false;
        }

        /// <summary>
        /// Returns whether or not the specified Joystick trigger has crossed the given threshold value. 
        /// Useful to work with images that rely on single keys
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aTrigger">Trigger</param>
        /// <param name="aThreshold">Target value</param>
        public static bool GetTrigger( int aNum, CJoystick.Axis aTrigger, float aThreshold = 1f )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetTrigger( aTrigger, aThreshold );
            return false;
        }

        /// <summary>
        /// Returns wheter or not the specified Joystick trigger has crossed the given threshold value since last frame.
        /// Useful to work with images that rely on single keys
        /// </summary>
        /// <param name="aNum">Joystick number</param>
        /// <param name="aTrigger">Trigger</param>
        /// <param name="aThreshold">Target value</param>
        public static bool GetTriggerDown( int aNum, CJoystick.Axis aTrigger, float aThreshold = 1f )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetTriggerDown( aTrigger, aThreshold );
            return false;
        }

        /// <summary>
        /// Returns whether or not the specified joystick axis is greater than the given threshold value
        /// </summary>
        public static bool GetAxisPositiveDown( int aNum, CJoystick.Axis aAxis, float aThreshold = 0f )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetAxisPositiveDown( aAxis, aThreshold );
            return false;
        }

        /// <summary>
        /// Returns whether or not the specified joystick axis is less than the given threshold value
        /// </summary>
        public static bool GetAxisNegativeDown( int aNum, CJoystick.Axis aAxis, float aThreshold = 0f )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                return j.GetAxisNegativeDown( aAxis, aThreshold );
            return false;
        }

        /// <summary>
        /// Returns the first CJoystick that currently has the given Button or Trigger pressed
        /// </summary>
        /// <param name="aButton">Button</param>
        /// <returns>Joystick number</returns>
        public static int GetJoystickDown( CJoystick.Axis aButton )
        {
            // Returns the lowest matching index, or -1 when no pad matches.
            for( int i = 0; i < CInputManager.joysticks.Length; i++ )
            {
                if( GetButtonDown( i, aButton ) )
                    return i;
            }
            return -1;
        }

        public delegate bool ButtonQuery( int aNum );

        /// <summary>
        /// Returns the first CJoystick that currently has the current ButtonQuery pressed
        /// </summary>
        /// <param name="aButtonQuery">Query</param>
        /// <returns>Joystick number</returns>
        public static int GetJoystickDown( ButtonQuery aButtonQuery )
        {
            for( int i = 0; i < CInputManager.joysticks.Length; i++ )
            {
                if( aButtonQuery( i ) )
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the first CJoystick that currently has the given Button or Trigger pressed
        /// </summary>
        /// <param name="aButton">Button</param>
        /// <returns>Joystick number</returns>
        public static int GetJoystickPressed( CJoystick.Axis aButton )
        {
            for( int i = 0; i < CInputManager.joysticks.Length; i++ )
            {
                if( GetButton( i, aButton ) )
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Vibrates the specified controller with the given values.
        /// </summary>
        public static void Vibrate( int aNum, float aValueLeft, float aValueRight )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                j.Vibrate( aValueLeft, aValueRight );
        }

        /// <summary>
        /// Vibrates the specified controller from the given motor with given intensity, decay and delay
        /// </summary>
        public static void VibrateMotor( int aNum, int aMotor, float aIntensity, float aDecay, float aDelay )
        {
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                j.VibrateMotor( aMotor, aIntensity, aDecay, aDelay );
        }

        /// <summary>
        /// Vibrates the specified controller from the given motor with the given data
        /// </summary>
        public static void VibrateMotor( int aNum, int aMotor, CVibration aData )
        {
            // Logs every call, which runs each time vibration is requested.
            Debug.Log("Vibrate: " + aNum);
            CJoystick j = CInputManager.Inst.GetJoystick( aNum );
            if( j != null )
                j.VibrateMotor( aMotor, aData );
        }

        public class GamePadVibration 
        {
            public CVibration left;
            public CVibration right;
        }

        public delegate bool AxisQuery(int aNum, CJoystick.Axis aAxis, float aThreshold);
    }
}
