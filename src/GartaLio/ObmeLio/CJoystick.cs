using UnityEngine;

namespace GartaLio.ObmeLio
{
    /// <summary>
    /// One pad, read through its CJoystickMap from Unity's joystick inputs.
    /// </summary>
    public class CJoystick
    {
        public enum Axis
        {
            A,
            B,
            X,
            Y,
            LB,
            RB,
            Back,
            Start,
            LeftStick,
            RightStick,
            LeftStickX,
            LeftStickY,
            RightStickX,
            RightStickY,
            LT,
            RT,
            DPadX,
            DPadY
        }

        public string name;
        public CInputControl.GamePadVibration vibration = new CInputControl.GamePadVibration { left = new CVibration(), right = new CVibration() };

        private CJoystickMap _map;
        private int _number;
        private float[] _values = new float[ CEnumUtils.GetValues<Axis>().Length ];
        private float[] _lastValues = new float[ CEnumUtils.GetValues<Axis>().Length ];

        public void SetMap( CJoystickMap aMap, int aNumber )
        {
            _map = aMap;
            _number = aNumber;
        }

        public CJoystickMap GetMap()
        {
            return _map;
        }

        public void Update()
        {
            float[] temp = _lastValues;
            _lastValues = _values;
            _values = temp;

            // Unity numbers joysticks from 1
            string prefix = "joystick " + ( _number + 1 );
            for( int i = 0; i < _values.Length; i++ )
            {
                CJoystickMap.Entry entry = _map.GetEntry( (Axis)i );
                if( entry == null )
                    _values[ i ] = 0f;
                else if( entry.isButton )
                    _values[ i ] = Input.GetKey( prefix + " button " + entry.number ) ? 1f : 0f;
                else
                    _values[ i ] = Input.GetAxisRaw( prefix + " axis " + entry.number );
            }

            UpdateVibration( vibration.left );
            UpdateVibration( vibration.right );
        }

        private static void UpdateVibration( CVibration aVibration )
        {
            if( aVibration.delay > 0f )
                aVibration.delay -= Time.unscaledDeltaTime;
            else
                aVibration.intensity = Mathf.Clamp01( aVibration.intensity - aVibration.decay * Time.unscaledDeltaTime );
        }

        public float GetAxis( Axis aAxis )
        {
            return _values[ (int)aAxis ];
        }

        public bool GetButton( Axis aButton )
        {
            return _values[ (int)aButton ] != 0f;
        }

        public bool GetButtonDown( Axis aButton )
        {
            return _values[ (int)aButton ] != 0f && _lastValues[ (int)aButton ] == 0f;
        }

        public bool GetButtonUp( Axis aButton )
        {
            return _values[ (int)aButton ] == 0f && _lastValues[ (int)aButton ] != 0f;
        }

        public bool GetTrigger( Axis aTrigger, float aThreshold )
        {
            return _values[ (int)aTrigger ] >= aThreshold;
        }

        public bool GetTriggerDown( Axis aTrigger, float aThreshold )
        {
            return _values[ (int)aTrigger ] >= aThreshold && _lastValues[ (int)aTrigger ] < aThreshold;
        }

        public bool GetAxisPositiveDown( Axis aAxis, float aThreshold )
        {
            return _values[ (int)aAxis ] > aThreshold && _lastValues[ (int)aAxis ] <= aThreshold;
        }

        public bool GetAxisNegativeDown( Axis aAxis, float aThreshold )
        {
            return _values[ (int)aAxis ] < aThreshold && _lastValues[ (int)aAxis ] >= aThreshold;
        }

        public void Vibrate( float aLeft, float aRight )
        {
            vibration.left.intensity = aLeft;
            vibration.right.intensity = aRight;
        }

        public void VibrateMotor( int aMotor, float aIntensity, float aDecay, float aDelay )
        {
            CVibration motor = aMotor == 0 ? vibration.left : vibration.right;
            motor.intensity = aIntensity;
            motor.decay = aDecay;
            motor.delay = aDelay;
        }

        public void VibrateMotor( int aMotor, CVibration aData )
        {
            VibrateMotor( aMotor, aData.intensity, aData.decay, aData.delay );
        }
    }
}
