using UnityEngine;

/// <summary>
/// Turns raw controller input into discrete D-pad events. Axis values are reduced to -1, 0 or 1,
/// and events fire only when that value changes.
/// </summary>
public class InputEvents : Singleton<InputEvents>
{
    /// <summary>
    /// Last thresholded axis values, shared by all callers and used to detect presses and releases.
    /// </summary>
    private static float xAxisValue = 0;
    private static float yAxisValue = 0;

    public enum EWaggleDirection
    {
        /// <summary>
        /// FireWaggle never sends EWD_Any.
        /// </summary>
        EWD_Any,
        EWD_Up,
        EWD_Down,
        EWD_Right,
        EWD_Left
    }

    //*******************
    // Positional Events
    public delegate void XAxisInputDelegate(float value);
    public static event XAxisInputDelegate XAxisInput;

    public delegate void YAxisInputDelegate(float value);
    public static event YAxisInputDelegate YAxisInput;


    //****************
    // Button Events

    // Important Note: 
    // These button delegates are for per Frame checks so DO NOT change the boolean state early based on our own opinion.
    // Wait and pickup the change of state in Update(trampolining or things that require fast reaction times are exceptions).

    public delegate void ButtonInteractDelegate();

    public static event ButtonInteractDelegate DPadUpPressed;
    public static event ButtonInteractDelegate DPadDownPressed;
    public static event ButtonInteractDelegate DPadLeftPressed;
    public static event ButtonInteractDelegate DPadRightPressed;

    public static event ButtonInteractDelegate DPadUpWasReleased;
    public static event ButtonInteractDelegate DPadDownWasReleased;
    public static event ButtonInteractDelegate DPadLeftWasReleased;
    public static event ButtonInteractDelegate DPadRightWasReleased;

    public static event ButtonInteractDelegate PrimaryButtonPressed;
    public static event ButtonInteractDelegate PrimaryButtonReleased;

    public static event ButtonInteractDelegate SecondaryButtonPressed;
    public static event ButtonInteractDelegate SecondaryButtonReleased;

    public static event ButtonInteractDelegate HomeButtonPressed;
    public static event ButtonInteractDelegate HomeButtonReleased;

    public delegate void ThrowAndReleasedDelegate();
    public static event ThrowAndReleasedDelegate ThrowAndReleased;

    public delegate void WaggleDelegate(EWaggleDirection Direction);
    public static event WaggleDelegate WaggleDetected;

    public static void FireXAxisInput(float value)
    {
        // While the D-pad is blocked, input is ignored and the stored value is not updated. A
        // direction held through the block is therefore seen as a new change once it lifts.
        if(!InputController.dPadIsBlocked)
        {
            value   = ThresholdValue(value);

            // Repeated values fire nothing, so holding a direction gives a single press. Example:
            // 0.3, 0.8, 0.9 fire one right press. 0.9 then -0.2 fire the right release, then the
            // axis event, then the left press.
            if(value != xAxisValue)
            {
                //Fire off our releases
                if(xAxisValue < 0.0f)
                {
                    if(DPadLeftWasReleased != null)
                    {
                        DPadLeftWasReleased();
                    }
                }
                else if(xAxisValue > 0.0f)
                {
                    if(DPadRightWasReleased != null)
                    {
                        DPadRightWasReleased();
                    }
                }
                
                // Don't forget to fire off our actual axis change or delegate!
                xAxisValue  = value;
                if(XAxisInput != null)
                {
                    XAxisInput(value);
                }

                // These get fired after the axis so that we can check conditions such as if we are
                // at the end of the menu by the time we check what we can move to next.
                if(value > 0.0)
                {
                    if(DPadRightPressed != null)
                    {
                        DPadRightPressed();
                    }
                }
                else if(value < 0.0f)
                {
                    if(DPadLeftPressed != null)
                    {
                        DPadLeftPressed();
                    }
                }
            }
        }
    }

    public static void FireYAxisInput(float value)
    {
        if(!InputController.dPadIsBlocked)
        {
            // Same sequence as the X axis: positive is up and negative is down.
            value   = ThresholdValue(value);

            if(value != yAxisValue)
            {
                //Fire off our releases
                if(yAxisValue < 0.0f)
                {
                    if(DPadDownWasReleased != null)
                    {
                        DPadDownWasReleased();
                    }
                }
                else if(yAxisValue > 0.0f)
                {
                    if(DPadUpWasReleased != null)
                    {
                        DPadUpWasReleased();
                    }
                }
                
                // Don't forget to fire off our actual axis change or delegate!
                yAxisValue  = value;
                if(YAxisInput != null)
                {
                    YAxisInput(value);
                }

                // These get fired after the axis so that we can check conditions such as if we are
                // at the end of the menu by the time we check what we can move to next.
                if(value > 0.0f)
                {
                    if(DPadUpPressed != null)
                    {
                        DPadUpPressed();
                    }
                }
                else if(value < 0.0f)
                {
                    if(DPadDownPressed != null)
                    {
                        DPadDownPressed();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button events ignore dPadIsBlocked and fire on every call, with no change detection.
    /// </summary>
    public static void FirePrimaryButtonPressed()
    {
        if(PrimaryButtonPressed != null)
        {
            PrimaryButtonPressed();
        }
    }

    public static void FirePrimaryButtonReleased()
    {
        if(PrimaryButtonReleased != null)
        {
            PrimaryButtonReleased();
        }
    }

    public static void FireSecondaryButtonPressed()
    {
        if(SecondaryButtonPressed != null)
        {
            SecondaryButtonPressed();
        }
    }

    public static void FireSecondaryButtonReleased()
    {
        if(SecondaryButtonReleased != null)
        {
            SecondaryButtonReleased();
        }
    }

    public static void FireHomeButtonPressed()
    {
        if(HomeButtonPressed	 != null)
        {
            HomeButtonPressed();
        }
    }

    public static void FireHomeButtonReleased()
    {
        if(HomeButtonReleased	 != null)
        {
            HomeButtonReleased();
        }
    }

    public static void FireThrowAndReleased()
    {
        if(ThrowAndReleased != null )
        {
            ThrowAndReleased();
        }
    }

    /// <summary>
    /// Picks the dominant axis, and a tie goes to yaw. Positive pitch maps to Down and positive yaw
    /// to Left. A zero on the chosen axis maps to Up or Right.
    /// </summary>
    public static void FireWaggle(float ChangeInYaw, float ChangeInPitch)
    {
        if( WaggleDetected != null )
        {
            if(Mathf.Abs(ChangeInPitch) > Mathf.Abs(ChangeInYaw))
            {
                if(ChangeInPitch > 0.0)
                {
                    WaggleDetected(EWaggleDirection.EWD_Down);
                }
                else
                {
                    WaggleDetected(EWaggleDirection.EWD_Up);
                }
            }
            else
            {
                if(ChangeInYaw > 0.0)
                {
                    WaggleDetected(EWaggleDirection.EWD_Left);
                }
                else
                {
                    WaggleDetected(EWaggleDirection.EWD_Right);
                }
            }          
        }
    }

    /// <summary>
    /// Any nonzero input counts as fully pressed, so there is no dead zone. Example: 0.01 becomes
    /// 1.
    /// </summary>
    private static float ThresholdValue(float value)
    {
        if(value > 0.0f)
        {
            return 1.0f;
        }
        else if(value < 0.0f)
        {
            return -1.0f;
        }

        return 0.0f;
    }
}
