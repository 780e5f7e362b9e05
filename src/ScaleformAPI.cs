/*
 * Declares the native entry points of the scaleformplugin library, plus the value struct and enums
 * that pass data across it. The functions are keyed by a movie id and cover setup, loading from a
 * file or memory, per-frame advance and render, input, viewport and scale mode, ActionScript
 * invocation and a polled message queue. A managed wrapper splits each queued message into command
 * and argument strings. A static constructor fills Type fields that callers compare argument types
 * against.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

public static class ScaleformAPI
{
    /// <summary>
    /// Every DllImport below binds to this one native library name.
    /// </summary>
    private const string __importName = "scaleformplugin";
    /// <summary>
    /// A delegate passed to native code through scaleformSetCallbackDelegate must stay referenced
    /// on the managed side for as long as native code may call it.
    /// </summary>
    public delegate void CallBack(String pcommand, String args);
    /// <summary>
    /// The values are explicit because the orientation crosses to native code as a plain Int32.
    /// </summary>
    public enum ScaleformOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }
	
    /// <summary>
    /// Declaration order gives STRING 0, INT 1 and FLOAT 2. These codes are what
    /// ScaleformValue.type holds, for arguments and for results alike.
    /// </summary>
    public enum ScaleformTypes
    {
        STRING,
        INT,
        FLOAT
    };
	
    /// <summary>
    /// Sequential layout matches the native struct byte for byte in a 32-bit and a 64-bit process:
    /// the string pointer at its own alignment, then the int. f shares i's bytes, so only the one
    /// named by type is meaningful.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScaleformValue
    {
        public Int32 type;
        /// <summary>
        /// For STRING values, this points to a byte buffer that ends in a zero byte.
        /// </summary>
        public IntPtr s;
        public Int32 i;
        public float f
        {
            // This is a bit reinterpretation, not a numeric conversion: 1.0f is stored as the int
            // 0x3F800000.
            get { return BitConverter.Int32BitsToSingle(i); }
            set { i = BitConverter.SingleToInt32Bits(value); }
        }
    };
	
    [DllImport(__importName)]
    internal static extern bool scaleformInitialise();
    [DllImport(__importName)]
    internal static extern void scaleformShutdown();
    [DllImport(__importName)]
    internal static extern void scaleformResetContext();
    [DllImport(__importName)]
    internal static extern void scaleformSetCallbackEnable(bool enable);
    [DllImport(__importName)]
    internal static extern int scaleformMouseMove(float x, float y);
    [DllImport(__importName)]
    internal static extern int scaleformMouseDown(float x, float y, int button);
    [DllImport(__importName)]
    internal static extern int scaleformMouseUp(float x, float y, int button);
    [DllImport(__importName)]
    internal static extern bool scaleformCreateMovie(UInt32 movieID);
    [DllImport(__importName)]
    internal static extern void scaleformDestroyMovie(UInt32 movieID);
    [DllImport(__importName)]
    internal static extern bool scaleformLoadMovie(UInt32 movieID, String swfName);
    [DllImport(__importName)]
    internal static extern bool scaleformLoadMovieFromBuffer(UInt32 movieID, String filename, IntPtr buffer, int len);
    [DllImport(__importName)]
    internal static extern void scaleformUnloadMovie(UInt32 movieID);
    [DllImport(__importName)]
    internal static extern void scaleformMovieAdvanceAndRender(UInt32 movieID, float deltaTime);
    [DllImport(__importName)]
    internal static extern void scaleformSetCallbackDelegate(UInt32 movieID, CallBack cb);
    [DllImport(__importName)]
    internal static extern bool scaleformInvoke(UInt32 movieID, String route, ref ScaleformValue result, IntPtr args, Int32 argc);
    /// <summary>
    /// This raw form fills message with the command and the arguments back to back and reports
    /// their lengths. The wrapper below splits them apart.
    /// </summary>
    [DllImport(__importName)]
    static extern bool scaleformPeekMessage(UInt32 movieID, int messageLen, StringBuilder message, out int commandLen, out int argsLen);
    [DllImport(__importName)]
    internal static extern void scaleformSetScaleMode(UInt32 movieID, int scaleMode);
    [DllImport(__importName)]
    internal static extern int scaleformGetScaleMode(UInt32 movieID);
    [DllImport(__importName)]
    internal static extern void scaleformSetViewport(UInt32 movieID, int bw, int bh, int x, int y, int w, int h, Int32 orientation);
	
    /// <summary>
    /// One buffer is reused by every call. Its capacity, initially 512, is passed to native code as
    /// the message length limit.
    /// </summary>
    static private StringBuilder m_message = new StringBuilder(512);
    internal static bool scaleformPeekMessage(UInt32 movieID, out String command, out String args)
    {
        // Clearing the length keeps the capacity, so every call passes the same limit.
        m_message.Remove(0, m_message.Length);
        int commandLen, argsLen;
        bool result = scaleformPeekMessage(movieID, m_message.Capacity, m_message, out commandLen, out argsLen);
        // Example: "loadlevel3" with commandLen 4 and argsLen 6 splits into "load" and "level3".
        // When no message is waiting, both outputs are null, which ends a polling loop.
        if (result == true)
        {
            command = m_message.ToString(0, commandLen);
            args = m_message.ToString(commandLen, argsLen);
        }
        else
            command = args = null;
        return result;
    }
    static public Type iType;
    static public Type fType;
    static public Type sType;
    /// <summary>
    /// Runs once before the class is first used, so type comparisons work from the first call.
    /// </summary>
    static ScaleformAPI()
    {
        iType = typeof(int);
        fType = typeof(float);
        sType = typeof(string);
    }
}
