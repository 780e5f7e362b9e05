/*
 * Unity component that owns one native Scaleform movie, drawn by the camera on the same object.
 * Awake gives the movie a process-unique id and registers it with ScaleformManager, and Start
 * loads the serialized asset or file when autoLoad is set. OnPostRender pushes viewport changes,
 * then advances and renders the movie after the camera draws; OnDestroy unloads the movie and
 * releases it. Update feeds input through the manager and passes queued movie messages to the
 * callback. InvokeAS marshals int, float and string arguments into native values, calls a route
 * and converts the typed result back. Native calls are followed by GL.InvalidateState so that
 * Unity re-reads render state.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public partial class ScaleformMovie : MonoBehaviour 
{
    /// <summary>
    /// LoadFile keeps only the file name and LoadAsset clears both sources. MovieSource reports the
    /// asset first, then the name.
    /// </summary>
    [HideInInspector] [SerializeField] TextAsset movieTextAsset = null;
    [SerializeField] [HideInInspector]	string movieFileName		= string.Empty;
    /// <summary>
    /// Sent to native code after every successful load, and whenever ScaleMode is set while a movie
    /// is loaded.
    /// </summary>
    [HideInInspector] [SerializeField] ScaleformScaleMode scaleMode = ScaleformScaleMode.ShowAll;

    void Start()
    {
        // autoLoad is cleared first, so the serialized source is tried only once. The asset wins
        // when both sources are set.
        if (autoLoad == true)
        {
            autoLoad = false;
            if (movieTextAsset != null)
            {
                LoadAsset(movieTextAsset.bytes);
            }
            else if (movieFileName != null && movieFileName != string.Empty)
            {
                LoadFile(movieFileName);
            }
        }
    }
    
    void Update() 
    {
        ScaleformManager.Update();

        if (myCallBack != null)
        {
            String command, args;
            // Loops until native code reports no message. Without a callback, nothing is read
            // here.
            while (ScaleformAPI.scaleformPeekMessage(movieID, out command, out args))
            {
                myCallBack(command, args);
            }
        }
        GL.InvalidateState();
    }
    
    public bool LoadFile(String fileName)
    {
        autoLoad = false;
        bool retVal = false;
        
        if (fileName != null && fileName != string.Empty)
        {
            bool result = ScaleformAPI.scaleformLoadMovie(movieID, fileName);
            
            if (result)
            {
                // On success the file name replaces any asset as the recorded source. On failure
                // the previous source stays.
                movieTextAsset = null;
                movieFileName = fileName;
                isMovieLoaded = true;
                // Scale mode and viewport are pushed right after loading, because the ScaleMode
                // setter skips native calls while nothing is loaded.
                UpdateMovieParameters();
                retVal = true;
            }
            
            GL.InvalidateState();
        }
        
        return retVal;
    }
	
    public bool LoadAsset(byte[] bytes)
    {
        autoLoad = false;
        bool retVal = false;
        
        if (bytes != null)
        {
            // The same fixed name is passed with every buffer load.
            string filename = "DeviceMenu";
            int len = bytes.Length;
            // The bytes sit in unmanaged memory only for the duration of the call and are freed as
            // soon as it returns.
            IntPtr buffer = Marshal.AllocCoTaskMem(len);
            Marshal.Copy(bytes, 0, buffer, len);
            bytes = null;
            bool result = ScaleformAPI.scaleformLoadMovieFromBuffer(movieID, filename, buffer, len);
            Marshal.FreeCoTaskMem(buffer);
            
            if (result)
            {
                movieTextAsset = null;
                // Both sources end up cleared, so MovieSource returns null; LoadAsset_FromEditor
                // sets the asset back.
                movieFileName = string.Empty;
                isMovieLoaded = true;
                UpdateMovieParameters();
                retVal = true;
            }
            
            GL.InvalidateState();
        }
        
        return retVal;
    }
	
    public bool InvokeAS(String route, ref object result, object[] args)
    {
        ScaleformAPI.ScaleformValue sresult = new ScaleformAPI.ScaleformValue();
        // args and each of its elements must be non-null, since Length and GetType are used on
        // them unchecked. An empty array sends argc 0.
        ScaleformAPI.ScaleformValue[] sargs = new ScaleformAPI.ScaleformValue[args.Length];
        
        // Copy u3d types to Scaleform value structure
        for (int i = 0; i < args.Length; ++i)
        {
            Type t = args[i].GetType();
            // Types are matched exactly, so a boxed short, double or long falls to the last branch
            // and is sent as INT 0.
            if (t == ScaleformAPI.iType)
            {
                sargs[i].type = (int)ScaleformAPI.ScaleformTypes.INT;
                sargs[i].i = (int)args[i];
            }
            else if (t == ScaleformAPI.fType)
            {
                sargs[i].type = (int)ScaleformAPI.ScaleformTypes.FLOAT;
                sargs[i].f = (float)args[i];
            }
            else if (t == ScaleformAPI.sType)
            {
                sargs[i].type = (int)ScaleformAPI.ScaleformTypes.STRING;
                // Strings are sent as UTF-8 plus a zero byte. For example, "hé" takes 3 bytes, so
                // 4 are allocated.
                string s = (string)args[i] ?? string.Empty;
                Encoding encode = Encoding.UTF8;
                int length = encode.GetByteCount(s);
                byte[] copy = new byte[length + 1];
                int bytesWritten = encode.GetBytes(s, 0, s.Length, copy, 0);
	
                copy[bytesWritten] = 0x00;

                // Each string buffer lives past scaleformInvoke and is freed in the cleanup loop
                // below.
                IntPtr buffer = Marshal.AllocHGlobal(bytesWritten + 1);
                Marshal.Copy(copy, 0, buffer, (bytesWritten + 1));
                sargs[i].s = buffer;
            }
            else
            {
                // Unknown types are converted into functionless integers
                sargs[i].type = (int)ScaleformAPI.ScaleformTypes.INT;
                sargs[i].i = 0;
            }
        }
        
        // Copy array of structures to flat memory
        int valueSize = Marshal.SizeOf(typeof(ScaleformAPI.ScaleformValue));
        // Arguments are laid out contiguously with a stride of valueSize bytes.
        IntPtr argsBuffer = Marshal.AllocHGlobal(valueSize * args.Length);
    
        IntPtr argPtr = argsBuffer;
        for (int i = 0; i < args.Length; ++i)
        {
            // fDeleteOld is false because the target memory is freshly allocated.
            Marshal.StructureToPtr(sargs[i], argPtr, false);
            // Converting through long keeps the pointer arithmetic correct in 64-bit processes.
            argPtr = new IntPtr((long)argPtr + valueSize);
        }
        
        bool retVal = ScaleformAPI.scaleformInvoke(movieID, route, ref sresult, argsBuffer, args.Length);
        
        // Destroy allocated memory
        Marshal.FreeHGlobal(argsBuffer);
        // Only string arguments own an unmanaged buffer, so the type check is repeated to find
        // them.
        for (int i = 0; i < args.Length; ++i)
        {
            Type t = args[i].GetType();
            if (t == ScaleformAPI.sType)
            {
                Marshal.FreeHGlobal(sargs[i].s);
            }
        }
        
        // Copy result into u3d result
        switch (sresult.type)
        {
        // sresult starts zeroed, so an untouched result has type 0, the STRING code. Its null
        // pointer then yields a null result.
        case (int)ScaleformAPI.ScaleformTypes.INT:
            result = sresult.i;
            break;
        case (int)ScaleformAPI.ScaleformTypes.FLOAT:
            result = sresult.f;
            break;
        case (int)ScaleformAPI.ScaleformTypes.STRING:
            // The string is copied into managed memory before the native buffer is released, so
            // the result stays valid.
            result = Marshal.PtrToStringAnsi(sresult.s);
            // We need to delete the string
            Marshal.FreeCoTaskMem(sresult.s);
            break;
        default:
            // Any other type code comes back as a boxed int 0.
            result = 0;
            break;
        }
        GL.InvalidateState();
        return retVal;
    }
	
    public void Unload()
    {
        ScaleformAPI.scaleformUnloadMovie(movieID);
        // Both sources are cleared, so MovieSource then returns null.
        isMovieLoaded = false;

        movieTextAsset = null;
        movieFileName = string.Empty;
        GL.InvalidateState();
    }
	
    void Awake()
    {
        // Ids start at 1 and increase per component, so each movie has its own native id.
        movieID = GenerateUniqueID();
        ScaleformManager.CreateMovie(movieID);
        
        // The stored viewport starts as full screen in Portrait. OnPostRender compares it with the
        // camera's real values.
        viewport.screenWidth = Screen.width;
        viewport.screenHeight = Screen.height;
        viewport.viewport = new Rect(0.0f, 0.0f, viewport.screenWidth, viewport.screenHeight);
        viewport.orientation = ScreenOrientation.Portrait;   
        GL.InvalidateState();
    }
    
    void OnApplicationPause(bool pause)
    {
        ScaleformManager.ApplicationPause(pause);
    }
    
    void OnPostRender()
    {
        ScaleformMovieViewport currentViewport;
        currentViewport.screenWidth = Screen.width;
        currentViewport.screenHeight = Screen.height;
        // RequireComponent guarantees that a Camera exists for this read.
        currentViewport.viewport = camera.pixelRect;
        currentViewport.orientation = Screen.orientation;
    
        // SetViewportImpl is called only when screen size, camera rect or orientation differ from
        // the stored viewport.
        if (viewport.Equals(currentViewport) == false)
        {
            SetViewportImpl(currentViewport);
        }
        // Time.deltaTime is zero while timeScale is 0, so the movie does not advance during a
        // pause.
        ScaleformAPI.scaleformMovieAdvanceAndRender(movieID, Time.deltaTime);
        GL.InvalidateState();
    }
    
    void OnDestroy()
    {
        // Unload runs first because DestroyMovie may shut the whole library down when this is the
        // last movie.
        Unload();
        ScaleformManager.DestroyMovie(movieID);
        GL.InvalidateState();
    }
	
    public ScaleformAPI.CallBack 	CallbackDelegate
    {
        // Write-only. Setting it to null stops Update from reading messages.
        set { myCallBack = value; }
    }
    
    public ScaleformScaleMode		ScaleMode
    {
        get { return scaleMode; }
        set 
        { 
            scaleMode = value;
        
            if (isMovieLoaded == true)
            {
                ScaleformAPI.scaleformSetScaleMode(movieID, (int)scaleMode);
                GL.InvalidateState();
            }
        }
    }

    public object MovieSource
    {
        get
        {			
            if (movieTextAsset != null)
            {
                return movieTextAsset;
            }
            if (movieFileName != null && movieFileName != string.Empty)
            {
                return movieFileName;
            }
            return null;
        }
    }
    
    ScaleformAPI.CallBack 	myCallBack		= null;
    bool 					isMovieLoaded	= false;
    bool 					autoLoad 		= false;
    uint 					movieID;
    private static uint 	uniqueID 		= 0;
    private static uint 	GenerateUniqueID()
    {
        return ++uniqueID;
    }
	
    private void UpdateMovieParameters()
    {
        ScaleformAPI.scaleformSetScaleMode(movieID, (int)scaleMode);
        SetViewportImpl(viewport);
    }

    private struct ScaleformMovieViewport
    {
        public int screenWidth;
        public int screenHeight;
        public Rect viewport;
        public ScreenOrientation orientation;
        
        public bool Equals(ScaleformMovieViewport other)
        {
            // Rect == compares position and size exactly, so any sub-pixel camera change counts as
            // different.
            if (screenWidth == other.screenWidth && screenHeight == other.screenHeight &&
                viewport == other.viewport && orientation == other.orientation)
            {
                return true;
            }
            return false;
        }
    }
    
    private ScaleformMovieViewport viewport;

    public void LoadAsset_FromEditor(TextAsset textAsset)
    {
        // While auto-load is pending, only the serialized source is swapped, and Start loads it
        // later; the asset replaces any file name.
        if (autoLoad == true)
        {
            movieTextAsset = textAsset;
            movieFileName = string.Empty;
        }
        else if (movieTextAsset != textAsset && LoadAsset(textAsset.bytes))
        {
            // LoadAsset clears the source; the asset is kept so the same one is not loaded again.
            movieTextAsset = textAsset;
        }
    }

    public void LoadFile_FromEditor(string fileName)
    {
        if (autoLoad == true)
        {
            movieFileName = fileName;
            movieTextAsset = null;
        }
        else if (movieFileName != fileName)
        {
            LoadFile(fileName);
        }
    }
}
