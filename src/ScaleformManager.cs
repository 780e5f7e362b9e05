/*
 * Keeps one process-wide manager that initialises the native Scaleform library when the first
 * movie is created and shuts it down when the movie count falls back to zero. Its static methods
 * forward to a lazily created private instance. Update does its work once per distinct Time.time,
 * so several movies calling it in one frame feed touch input only once. That work tracks a single
 * finger and turns its touches into mouse down, move and up calls. Pausing drops the tracked
 * finger, and resuming queues a reset flag that the next update clears.
 */
using System.Text.RegularExpressions;
using UnityEngine;
    
// uses System.Text.RegularExpressions

internal class ScaleformManager
{
    // Static interface

    static public void CreateMovie(uint movieID)
    {
        Instance.CreateMovieImpl(movieID);
    }

    static public void DestroyMovie(uint movieID)
    {
        Instance.DestroyMovieImpl(movieID);
    }

    static public void Update()
    {
        Instance.UpdateImpl();
    }

    static public void ApplicationPause(bool pause)
    {
        Instance.ApplicationPauseImpl(pause);
    }

    // Static implementation

    private const int InvalidFingerID = -1;
    
    private ScaleformManager() {}
    
    private static ScaleformManager instance = null;
    
    /// <summary>
    /// Created on first use. DestroyMovieImpl clears it when the last movie goes, so a later
    /// CreateMovie starts from a fresh instance with a zero count and no tracked finger.
    /// </summary>
    private static ScaleformManager Instance
    {
        get
        {
            if (instance == null) instance = new ScaleformManager();
            return instance;
        }
    }
    
    private void ApplicationPauseImpl(bool pause)
    {
        Debug.Log("Pause: " + pause);
        if (!pause)
        {
            Debug.Log("Reset queued");
            // The flag is only cleared and logged on the next update.
            myResetPending = true;
        }
        // The finger is dropped on both pause and resume, so a touch held across a pause gets no
        // mouse-up from this class.
        currentFingerID = InvalidFingerID;
    }
    
    private void UpdateImpl()
    {
        // Two movies calling Update in the same frame see the same Time.time, so only the first
        // call handles touches.
        if (myUpdateTime != Time.time)
        {
            if (myResetPending)
            {
                myResetPending = false;
                Debug.Log("Reset");
            }
            HandleTouchEvent();
        }

        myUpdateTime = Time.time;
    }
    
    private bool HandleTouchEvent()
    {
        // If currentFingerId is not -1 and still in existence then pass touch data to Scaleform
        if (currentFingerID != InvalidFingerID)
        {
            foreach (var touch in Input.touches)
            {
                // Once the tracked finger is found, the method returns whatever its phase, so
                // Stationary and Canceled phases send nothing.
                if (touch.fingerId == currentFingerID) 
                {
                    // fingerId == currentFingerID
                    if (touch.phase == TouchPhase.Ended)
                    {
                        ScaleformAPI.scaleformMouseUp(touch.position.x, touch.position.y, 0);
                        currentFingerID = InvalidFingerID;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        ScaleformAPI.scaleformMouseMove(touch.position.x, touch.position.y);
                    }
                    return true;
                }
            }
            
            // previous found touch is no longer in existence
            currentFingerID = InvalidFingerID;
        }
        
        // currentFingerID is InvalidFingerID or no longer in existence

        // Find a new touch to use
        foreach (var touch in Input.touches)
        {
            // Only a touch that began this frame can be adopted; the first such touch in
            // Input.touches wins. Touches already in progress are ignored.
            if (touch.phase == TouchPhase.Began)
            {
                // Every touch is reported as button 0.
                ScaleformAPI.scaleformMouseDown(touch.position.x, touch.position.y, 0);
                currentFingerID = touch.fingerId;
                return true;
            }
        }

        return false;
    }
    
    private bool CreateMovieImpl(uint movieID)
    {
        // The library is initialised only while no movie is counted. The graphics device string
        // must contain "opengl", matched without regard to case, or nothing is created.
        if (myMovieCount == 0)
        {
            // Initialise Scaleform
            if (Regex.IsMatch(SystemInfo.graphicsDeviceVersion, "opengl", RegexOptions.IgnoreCase))
            {
                if (!ScaleformAPI.scaleformInitialise())
                {
                    Debug.LogError("Failed to initialise Scaleform");
                    return false;
                }
            }
            else
            {
                Debug.LogError("Scaleform plugin can only run in OpenGL mode");
                return false;
            }
        }
        
        bool result = ScaleformAPI.scaleformCreateMovie(movieID);
        if (result) 
        {
            // Only successful creations raise the count.
            ++myMovieCount;
        }
        
        return result;
    }
    
    private void DestroyMovieImpl(uint movieID)
    {
        ScaleformAPI.scaleformDestroyMovie(movieID);
        // The guard keeps the count from going negative. A destroy at count zero still reaches the
        // shutdown below.
        if (myMovieCount > 0) --myMovieCount;

        // If the count goes zero then shutdown Scaleform
        if (myMovieCount == 0)
        {
            ScaleformAPI.scaleformShutdown();
            instance = null;
        }
    }

    private int myMovieCount = 0;
    private bool myResetPending = false;
    /// <summary>
    /// Time.time is never negative, so the first Update always handles touches.
    /// </summary>
    private float myUpdateTime = -1;
    private int currentFingerID = InvalidFingerID;
}
